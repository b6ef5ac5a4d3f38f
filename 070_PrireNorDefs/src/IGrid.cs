using System;
using System.Data;

namespace PrireNor.Defs
{
	/// <summary>
	/// Interface to define all logic to render grid element in the Magic Form
	/// </summary>
	public interface IGrid: IDisposable
	{

		/// <summary>
		/// Adds a column to the grid
		/// </summary>
		/// <param name="GridColumn">the grid column to be added</param>
		void AddColumn(CGridColumn GridColumn);
		
		/// <summary>
		/// Draws the grid elements
		/// </summary>
		/// <param name="dtData">The DataTable wich needs to be rendered in the grid</param>
		void Draw(DataTable dtData);

		/// <summary>
		/// Draws the grid elements
		/// </summary>
		/// <param name="dsData">The DataSet wich needs to be rendered in the grid</param>
		/// <param name="dtData">The DataTable wich needs to be rendered in the grid</param>
		void Draw(System.Data.DataSet dsData, System.Data.DataTable dtData);
		
		/// <summary>
		/// Draws the grid elements
		/// </summary>
		/// <param name="dsData">The DataSet wich needs to be rendered in the grid</param>
		/// <param name="dvData">The DataView wich needs to be rendered in the grid</param>
		void Draw(System.Data.DataSet dsData,System.Data.DataView dvData);
		
		/// <summary>
		/// Renders the grid header of an existing (or new) grid
		/// </summary>		
		/// <param name="dtData">DataTable with column information</param>
		/// <param name="htQS">Hashtable with request variables</param>
		void RenderHeader(DataTable dtData, System.Collections.Hashtable htQS);


		/// <summary>PageContext object that contains the page information to draw</summary>
		ISite PageContext{ get; }


		/// <summary>
		/// True if you want to render data in the DataSet
		/// </summary>
		bool bFillSchema
		{
			// Also settable, so callers can switch this per draw.
			get;
			set;
		}

		/// <summary>
		/// If set, a footer with information will be added to the DataGrid
		/// </summary>
		bool bShowFooter
		{
			// Turns the footer on or off.
			get;
			set;
		}

		/// <summary>
		/// True to display hour columns
		/// </summary>
		bool bDisplayHourInDateTime
		{
			// When false, date-time columns show the date only.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the grouped column indicator
		/// </summary>
		int GroupColumn
		{
			// Index of the column the grid groups by.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the user parameter
		/// </summary>
		object oUserParam
		{
			// Free-form value that the caller passes through the grid, typed as object.
			get;
			set;
		}
	}
}
