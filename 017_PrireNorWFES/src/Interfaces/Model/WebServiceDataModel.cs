/*
 * Holds the state of one web service or REST call for an interface instance: the instance and its
 * current parameter, the scope and context entity used for XPath work, request and response values
 * and headers, and trace data such as server, project and trace date. The constructor fixes the
 * identifying data, stamps the time and machine name, reads the project setting, and converts the
 * interface's timeout and threshold strings to ints. Callers set everything else through
 * properties as the call proceeds.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using PrireNor.EntityManager;
using PrireNor.PAL;
using PrireNor.WFES.Interfaces.Model;
using Prirenor.DA;
using Prirenor.MD.Services;
using System.Collections;
using Prirenor.DA.Defs;
using PrireNor.Authentication;
using Prirenor.Settings;
using PrireNor.WFES.Interfaces;

namespace PrireNor.WFES.Interfaces.Model
{
    public class WebServiceDataModel
    {
        #region Attributes
        //Interface Data
        CInterfaceInstance _interfaceInstance;
        CInterfaceInstanceParam _actualParam;

        //XML Tracing data and variables to ReportItems
        IScopeable _scope;
        CEntity _contextEntity;
        string _xpathContext;
        DateTime _traceDate;
        XmlDocument _actualXml;
        object _actualResponseObject;
        string _serverName;
        string _projectName;
        string _resourcesXml;

        //Web Service and rest attributes
        object[] _requestValues;
        object[] _requestHeaderValues;
        //The response values property cannot be an array, because it perform an add operation after each web request
        List<object> _responseValues;
        object[] _responseHeaderValues;
        string _radNumber;
        /// <summary>
        /// The table starts empty so callers can add entries without a null check, though the
        /// setter can replace it with null.
        /// </summary>
        private Hashtable _fileXPaths = new Hashtable();
        public string _fullRestURL;
        /// <summary>
        /// Both values use -1 to mean none, and they keep -1 when the interface's string is null or
        /// empty.
        /// </summary>
        private int _threshold = -1;
        private int _timeout = -1;
        #endregion

        #region Properties
        public int ThresholdTime { get => _threshold; set => _threshold = value; }
        public int TimeOut { get => _timeout; set => _timeout = value; }
        public string FullRESTURL { get => _fullRestURL; set => _fullRestURL = value; }
        public string WorkItemId { get; set; }
        public Hashtable FileXPaths
        {
            get => _fileXPaths;
            set => _fileXPaths = value;
        }
        public object ActualResponseObject
        {
            get { return _actualResponseObject; }
            set { _actualResponseObject = value; }
        }
        public CInterfaceInstanceParam ActualParam
        {
            get { return _actualParam; }
            set { _actualParam = value; }
        }
        public XmlDocument ActualXml
        {
            get { return _actualXml; }
            set { _actualXml = value; }
        }
        /// <summary>
        /// A null RadNumber reads as an empty string.
        /// </summary>
        public string RadNumber { get { if (_radNumber != null) return _radNumber; else return string.Empty; } }
        /// <summary>
        /// TraceDate is set once, in local time, when the object is constructed, and has no setter.
        /// </summary>
        public DateTime TraceDate { get { return _traceDate; } }
        public CInterfaceInstance InterfaceInstance { get { return _interfaceInstance; } }
        public IScopeable Scope { get { return _scope; } set { _scope = value; } }
        public CEntity ContextEntity { get { return _contextEntity; } }
        public string XPathContext { get { return _xpathContext; } }

        public object[] RequestValues { get { return _requestValues; } set { _requestValues = value; } }
        public object[] RequestHeaderValues { get { return _requestHeaderValues; } set { _requestHeaderValues = value; } }

        public List<object> ResponseValues { get { return _responseValues; } set { _responseValues = value; } }
        public object[] ResponseHeaderValues { get { return _responseHeaderValues; } set { _responseHeaderValues = value; } }

        public string ServerName { get => _serverName; set => _serverName = value; }
        public string ProjectName { get => _projectName; set => _projectName = value; }
        public string ResourcesXml { get => _resourcesXml; set => _resourcesXml = value; }

        #endregion

        #region Contructors

        /// <summary>
        /// interfaceInstance and its Interface must not be null, because their Timeout and
        /// Threshold are read here.
        /// </summary>
        public WebServiceDataModel(string workItemId, string radNumber, CInterfaceInstance interfaceInstance, IScopeable scope, CEntity contextEntity, string sXPathContext)
        {
            WorkItemId = workItemId;
            _radNumber = radNumber;
            _interfaceInstance = interfaceInstance;
            _scope = scope;
            _contextEntity = contextEntity;
            _xpathContext = sXPathContext;
            _traceDate = DateTime.Now;
            _serverName = Environment.MachineName;
            // The "Project" entry is read from the settings store at construction time.
            _projectName = CSettingsFactory.Settings["Project"];
            var timeoutString = interfaceInstance.Interface.Timeout;
            var thresholdtimeString = interfaceInstance.Interface.Threshold;
            if (!string.IsNullOrEmpty(timeoutString))
            {
                // The timeout text is a whole number scaled by 1000, so "30" gives 30000.
                // Non-numeric text makes Convert.ToInt32 throw FormatException.
                _timeout = Convert.ToInt32(timeoutString) * 1000;
                if (_timeout<0) _timeout = _timeout * -1000;
            }
            if (!string.IsNullOrEmpty(thresholdtimeString))
            {
                // The threshold is stored without scaling, so "5" stays 5.
                _threshold = Convert.ToInt32(thresholdtimeString);
            }
        }
        #endregion

    }
}
