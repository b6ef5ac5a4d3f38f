/*
 * Wraps a Visio interop Document together with the application wrapper that opened it, and keeps a
 * list of VisioDiagram objects, one per page, for both import and export. For import,
 * ProcessVisioFileForImport turns every page into a processed VisioDiagram, and GetDiagrams then
 * collects one Collaboration from each. For export, BuildVisioDocument fills consecutive pages
 * first with each collaboration of a DiagramModel and then with each subprocess found in them,
 * renaming each page and drawing into it. Two comparers order VisioShape objects by location: X
 * ascending, then Y ascending or descending.
 */
using System;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Resources;
using System.Collections.Generic;

using Microsoft.Office.Interop.Visio;
using System.Windows.Forms;

namespace   PrireNor.PM.BusinessLogic.Visio.Deprecated
{
    public class VisioDocument
    {
        public const short Units = 50;
        public const short Rounded = 2;

        /// <summary>
        /// Descripción de Documento Visio
        /// </summary>
        Document document;
        public Document Document
        {
            get { return document; }
        }

        VisioApplication visioApp;
        public VisioApplication Application
        {
            get { return visioApp; }
        }

        /// <summary>
        /// Diagrams in this document.
        /// </summary>
        private List<VisioDiagram> diagrams = new List<VisioDiagram>( );
        public List<VisioDiagram> Diagrams
        {
            get { return diagrams; }
        }

        /// <summary>
        /// Both references are required because the other methods use them without further null
        /// checks; each null raises a VisioException carrying its own type.
        /// </summary>
        public VisioDocument( Document document, VisioApplication visioApp )
        {
            if( document == null )
                throw new VisioException( VisioExceptionType.VisioDocumentCantBeNull );
            if( visioApp == null )
                throw new VisioException( VisioExceptionType.VisioApplicationCantBeNull );

            this.document = document;
            this.visioApp = visioApp;
        }

        /// <summary>
        /// Each call appends to the existing list rather than replacing it, so calling it again
        /// adds a second set of diagrams.
        /// </summary>
        public void ProcessVisioFileForImport( )
        {
            VisioDiagram diagram;
            foreach( Page page in document.Pages )
            {
                diagram = new VisioDiagram( this, page );
                diagram.ProcessDiagramForImport( );
                diagrams.Add( diagram );
            }
        }

        /// <summary>
        /// Results follow the order of the diagrams list, so this returns an empty list unless
        /// ProcessVisioFileForImport has run first.
        /// </summary>
        public List<Collaboration> GetDiagrams( )
        {
            List<Collaboration> result = new List<Collaboration>( );
            Collaboration collab = null;
            foreach( VisioDiagram diagram in diagrams )
            {
                collab = diagram.GetDiagram( );
                result.Add( collab );
            }
            return result;
        }

        /// <summary>
        /// Replaces the diagram list, so diagrams from an earlier import are dropped. The index
        /// counter is shared by both loops, so subprocess pages continue after the collaboration
        /// pages.
        /// </summary>
        public void BuildVisioDocument( DiagramModel model )
        {
            //Crear diagramas de contenedoes y descomponer
            diagrams = new List<VisioDiagram>( );

            int index = 0;
            Page page;
            VisioDiagram diagram;
            foreach( Collaboration collab in model.Diagrams )
            {
                page = null;
                // The first collaboration draws onto the active page, falling back to Pages[1],
                // the first page in Visio's 1-based collection.
                if( index == 0 )
                {
                    page = visioApp.VisioApp.ActivePage;
                    if( page == null )
                    {
                        page = document.Pages[1];
                    }
                }
                else
                {
                    // Later collaborations take Pages[index + 1]; for example, the collaboration
                    // at index 2 goes to the third page.
                    page = document.Pages[index + 1];
                }
                if( page != null )
                {
                    try
                    {
                        //Al renombrar la pagina puede ocurrir un problema con el nombre
                        //escogido, por esta razon si el nombre generado está repetido se 
                        //genera unos nombres automaticos junto con un contador.
                        page.Name = collab.Name;
                    }
                    catch
                    {
                        // If the plain name is rejected, suffixes _1 to _100 are tried in turn, so
                        // "Main" becomes "Main_1" if that is accepted. If all 100 fail, the page
                        // keeps its previous name and the build carries on.
                        for( int x = 1; x <= 100; x++ )
                        {
                            try
                            {
                                page.Name = String.Format( "{0}_{1}", collab.Name, x );
                                break;
                            }
                            catch
                            {
                            }
                        }
                    }

                    diagram = new VisioDiagram( this, page );
                    // The Visio version decides which drawing routine fills the page.
                    if( visioApp.VisioVersion != VisioVersion.v2010 )
                    {
                        diagram.BuildVisioDiagram( collab );
                    }
                    else
                    {
                        diagram.BuildVisio2010Diagram( collab );
                    }
                    diagrams.Add( diagram );
                }
                // Incremented even when no page was found, so each collaboration keeps the page
                // slot that matches its position.
                index++;
            }

            //Subprocesos en multiples diagramas
            List<SubProcess> subprocs;
            // With two collaborations, index is 2 when this loop starts, so the first subprocess
            // goes to Pages[3] and each further one to the next page.
            foreach( Collaboration collab in model.Diagrams )
            {
                subprocs = BPMN20ModelUtil.GetSubProcesses( collab, true );

                foreach( SubProcess subproc in subprocs )
                {
                    page = null;
                    if( index == 0 )
                    {
                        page = visioApp.VisioApp.ActivePage;
                        if( page == null )
                        {
                            page = document.Pages[0];
                        }
                    }
                    else
                    {
                        page = document.Pages[index + 1];
                    }
                    if( page != null )
                    {
                        try
                        {
                            //Al renombrar la pagina puede ocurrir un problema con el nombre
                            //escogido, por esta razon si el nombre generado está repetido se 
                            //genera unos nombres automaticos junto con un contador.
                            page.Name = subproc.Name;
                        }
                        catch
                        {
                            for( int x = 1; x <= 100; x++ )
                            {
                                try
                                {
                                    page.Name = String.Format( "{0}_{1}", subproc.Name, x );
                                    break;
                                }
                                catch
                                {
                                }
                            }
                        }

                        diagram = new VisioDiagram( this, page );
                        // Subprocess pages always use BuildVisioDiagram, whatever the Visio
                        // version.
                        diagram.BuildVisioDiagram( subproc );
                        diagrams.Add( diagram );
                    }
                    index++;
                }
            }
        }
    }

    /// <summary>
    /// Orders shapes by X ascending, then by Y ascending. For example, (10,5) against (10,8) gives
    /// -1. A pair in which either object is null or not a VisioShape compares as equal.
    /// </summary>
    public class VisioShapeLocationComparer : System.Collections.IComparer
    {
        #region IComparer Members

        public int Compare( object x, object y )
        {
            VisioShape vs1 = x as VisioShape;
            VisioShape vs2 = y as VisioShape;

            if( vs1 != null && vs2 != null )
            {
                System.Drawing.Point point1 = vs1.Location;
                System.Drawing.Point point2 = vs2.Location;

                if( point1.X < point2.X )
                    return -1;
                else if( point1.X > point2.X )
                    return 1;
                else if( point1.Y < point2.Y )
                    return -1;
                else if( point1.Y > point2.Y )
                    return 1;
            }
            return 0;
        }

        #endregion
    }

    /// <summary>
    /// Same X-ascending order as the location comparer, but ties on X are broken by Y descending.
    /// For example, (10,5) against (10,8) gives 1, so the higher Y comes first. Non-VisioShape or
    /// null arguments return 0.
    /// </summary>
    public class VisioShapeDescYLocationComparer : System.Collections.IComparer
    {
        #region IComparer Members

        public int Compare( object x, object y )
        {
            VisioShape vs1 = x as VisioShape;
            VisioShape vs2 = y as VisioShape;

            if( vs1 != null && vs2 != null )
            {
                System.Drawing.Point point1 = vs1.Location;
                System.Drawing.Point point2 = vs2.Location;

                if( point1.X < point2.X )
                    return -1;
                else if( point1.X > point2.X )
                    return 1;
                else if( point1.Y > point2.Y )
                    return -1;
                else if( point1.Y < point2.Y )
                    return 1;
            }
            return 0;
        }

        #endregion
    }

}
