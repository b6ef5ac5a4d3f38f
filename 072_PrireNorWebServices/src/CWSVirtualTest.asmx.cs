/*
 * Exposes web-service operations that each run one diagnostic check of a data provider, and of an
 * entity where one is given, through a fresh CVirtualTest. Every method creates the tester, sets
 * idProvider and idEntity where supplied, runs one check and disposes the tester in finally.
 * Success returns null. Any exception becomes an XML error document through
 * UtilServer.BuildErrorXml, so callers detect failure by a non-null result rather than a SOAP
 * fault.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Xml;
using PrireNor.BL;

using PrireNor.EntityManager;
using PrireNor.Defs;

namespace PrireNor.Web.Services
{
	public class CWSVirtualTest : System.Web.Services.WebService{
		/// <summary>
		/// Reassigned at the start of every operation and disposed at its end; nothing reads it
		/// between calls.
		/// </summary>
		private CVirtualTest m_VirtualTest;
		public CWSVirtualTest() {
		}

		[WebMethod]
		public XmlDocument InitTest(Guid idProvider) {
			try {
				m_VirtualTest=new CVirtualTest();
				m_VirtualTest.idProvider=idProvider;
				// The check has no result of its own, so only an exception reveals a failed check.
				m_VirtualTest.GetProvider();
				return null;
			} catch(Exception e) {
				// The exception is returned as XML instead of propagating to the SOAP layer.
				return UtilServer.BuildErrorXml(e);
			} finally {
				// The null check matters when the constructor throws on the first call made on an
				// instance.
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}

		[WebMethod]
		public XmlDocument TestProviderClass(Guid idProvider) {
			try {
				m_VirtualTest=new CVirtualTest();
				m_VirtualTest.idProvider=idProvider;
				// Only the provider class check runs; no connection or entity check is involved.
				m_VirtualTest.TestProviderClass();
				return null;
			} catch(Exception e) {
				return UtilServer.BuildErrorXml(e);
			} finally {
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}

		[WebMethod]
		public XmlDocument TestOpenConnection(Guid idProvider) {
			try {
				m_VirtualTest=new CVirtualTest();
				m_VirtualTest.idProvider=idProvider;
				// Each connection or transaction check is a separate request, so every call starts
				// with a new tester.
				m_VirtualTest.TestOpenConnection();
				return null;
			} catch(Exception e) {
				return UtilServer.BuildErrorXml(e);
			} finally {
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}

		[WebMethod]
		public XmlDocument TestTransactions(Guid idProvider) {
			try {
				m_VirtualTest=new CVirtualTest();
				m_VirtualTest.idProvider=idProvider;
				m_VirtualTest.TestTransactions();
				return null;
			} catch(Exception e) {
				return UtilServer.BuildErrorXml(e);
			} finally {
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}

		[WebMethod]
		public XmlDocument TestCloseConnection(Guid idProvider) {
			try {
				m_VirtualTest=new CVirtualTest();
				m_VirtualTest.idProvider=idProvider;
				m_VirtualTest.TestCloseConnection();
				return null;
			} catch(Exception e) {
				return UtilServer.BuildErrorXml(e);
			} finally {
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}

		[WebMethod]
		public XmlDocument TestEntityClass(Guid idProvider, int idEntity) {
			try {
				m_VirtualTest=new CVirtualTest();
				// Entity checks set idEntity and idProvider before the test method runs.
				m_VirtualTest.idEntity=idEntity;
				m_VirtualTest.idProvider=idProvider;
				m_VirtualTest.TestEntityClass();
				return null;
			} catch(Exception e) {
				return UtilServer.BuildErrorXml(e);
			} finally {
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}

		[WebMethod]
		public XmlDocument TestGetEntityInstance(Guid idProvider, int idEntity) {
			try {
				m_VirtualTest=new CVirtualTest();
				m_VirtualTest.idEntity=idEntity;
				m_VirtualTest.idProvider=idProvider;
				// The result of the lookup is not returned, so this call reports only success
				// (null) or an error document.
				m_VirtualTest.TestGetEntityInstance();
				return null;
			} catch(Exception e) {
				return UtilServer.BuildErrorXml(e);
			} finally {
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}

		[WebMethod]
		public XmlDocument TestGetEntityInstancesTable(Guid idProvider, int idEntity) {
			try {
				m_VirtualTest=new CVirtualTest();
				m_VirtualTest.idEntity=idEntity;
				m_VirtualTest.idProvider=idProvider;
				m_VirtualTest.TestGetEntityInstancesTable();
				return null;
			} catch(Exception e) {
				return UtilServer.BuildErrorXml(e);
			} finally {
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}

		[WebMethod]
		public XmlDocument TestGetAttributeValue(Guid idProvider, int idEntity) {
			try {
				m_VirtualTest=new CVirtualTest();
				m_VirtualTest.idEntity=idEntity;
				m_VirtualTest.idProvider=idProvider;
				m_VirtualTest.TestGetAttributeValue();
				return null;
			} catch(Exception e) {
				return UtilServer.BuildErrorXml(e);
			} finally {
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}

		[WebMethod]
		public XmlDocument TestExistsEntityInstance(Guid idProvider, int idEntity) {
			try {
				m_VirtualTest=new CVirtualTest();
				m_VirtualTest.idEntity=idEntity;
				m_VirtualTest.idProvider=idProvider;
				m_VirtualTest.TestExistsEntityInstance();
				return null;
			} catch(Exception e) {
				return UtilServer.BuildErrorXml(e);
			} finally {
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}

		[WebMethod]
		public XmlDocument TestIntExistsEntityInstance(Guid idProvider, int idEntity) {
			try {
				m_VirtualTest=new CVirtualTest();
				m_VirtualTest.idEntity=idEntity;
				m_VirtualTest.idProvider=idProvider;
				m_VirtualTest.TestIntExistsEntityInstance();
				return null;
			} catch(Exception e) {
				return UtilServer.BuildErrorXml(e);
			} finally {
				if(m_VirtualTest!=null) {
					m_VirtualTest.Dispose();
				}
			}
		}
	}
}
