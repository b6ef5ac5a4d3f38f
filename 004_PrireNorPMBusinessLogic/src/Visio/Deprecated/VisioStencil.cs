using System;
using System.Collections;
using System.Collections.Generic;

using Microsoft.Office.Interop.Visio;

namespace PrireNor.PM.BusinessLogic.Visio.Deprecated
{
	/// <summary>
	/// Represents a Visio stencil containing shape masters and connectivity between visio shapes and elements
	/// </summary>
	public class VisioStencil
	{
		#region Fields

		string name;
		string templatePath;
		string stencilPath;
		Dictionary<string, VisioStencilMapEntry> importMapping;
		Dictionary<string, VisioStencilMapEntry> exportMapping;
		Masters visioMasters;
		VisioApplication visioApp;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the name of the stencil
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Gets or sets the path of the stencil file
		/// </summary>
		public string StencilPath
		{
			get { return stencilPath; }
			set { stencilPath = value; }
		}

		/// <summary>
		/// Gets or sets the path of the template file associated to the stencil
		/// </summary>
		public string TemplatePath
		{
			get { return templatePath; }
			set { templatePath = value; }
		}

		/// <summary>
		/// Gets the mappings from visio shape to BPM elements
		/// </summary>
		public Dictionary<string, VisioStencilMapEntry> ImportMapping
		{
			get
			{
				if (this.importMapping == null)
				{
					this.importMapping = new Dictionary<string, VisioStencilMapEntry>();
				}
				return importMapping;
			}
		}

		/// <summary>
		/// Gets the mappings from BPMN elements to Visio shapes
		/// </summary>
		public Dictionary<string, VisioStencilMapEntry> ExportMapping
		{
			get
			{
				if (this.exportMapping == null)
				{
					this.exportMapping = new Dictionary<string, VisioStencilMapEntry>();
				}
				return exportMapping;
			}
		}

		/// <summary>
		/// Gets the collection of masters contained in the stencil
		/// </summary>
		public Masters VisioMasters
		{
			get
			{
				// The && binds tighter than ||: the stencil is opened again only when there are no
				// masters and a path is set. A null path throws here when the masters are empty.
				// The document is opened hidden and is not closed by this class.
				if (this.visioMasters == null || this.visioMasters.Count == 0 && stencilPath.Length > 0)
				{
					Document stencilDocument = this.visioApp.VisioApp.Documents.OpenEx(stencilPath, (short)VisOpenSaveArgs.visOpenHidden);
					this.visioMasters = stencilDocument.Masters;
				}
				return visioMasters;
			}

		}

		/// <summary>
		/// gets the visio application
		/// </summary>
		public VisioApplication VisioApp
		{
			get { return visioApp; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Creates a new VisioStencil instance
		/// </summary>
		/// <param name="visioApp">Visio application</param>
		public VisioStencil(VisioApplication visioApp)
		{
			this.visioApp = visioApp;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets a Shape master given its name
		/// </summary>
		/// <param name="masterName">Master name</param>
		/// <returns>Shape master</returns>
		public Master GetMaster(string masterName)
		{
			Master result = null;
			try
			{
				// get_ItemU looks masters up by their universal name, not by the localized name,
				// and a missing name yields null.
				result = this.VisioMasters.get_ItemU(masterName);
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Gets the master names in the stencil, or if it doesn't exists gets the source value from the imported mappings
		/// </summary>
		/// <returns></returns>
		public ArrayList GetVisioStencilMasters()
		{
			ArrayList availableMasters = new ArrayList();
			// This reads the field, not the property, so it lists nothing until VisioMasters or
			// GetMaster has opened the stencil.
			if (this.visioMasters != null)
			{
				Array vsmasters;
				visioMasters.GetNames(out vsmasters);

				foreach (string vsmaster in vsmasters)
				{
					availableMasters.Add(vsmaster);
				}
				// When the stencil has no masters, the import sources are listed instead so the
				// mapping can still be edited.
				if (availableMasters.Count == 0)
				{
					Dictionary<string, VisioStencilMapEntry> importMapping = this.ImportMapping;
					foreach (KeyValuePair<string, VisioStencilMapEntry> vsmasterMap in importMapping)
					{
						VisioStencilMapEntry vsmaster = vsmasterMap.Value;
						availableMasters.Add(vsmaster.Source);
					}
				}
			}
			return availableMasters;
		}

		#endregion
	}

}
