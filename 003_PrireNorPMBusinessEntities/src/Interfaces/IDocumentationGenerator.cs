using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;
using System.Collections;
using System.Drawing;
using System.Security.Permissions;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface IDocumentationGenerator
    {
        string ExportPath { get; set; }
        /// <summary>
        /// Content and Images are get-only, so callers cannot replace either dictionary. Through
        /// the returned reference they can still read and change its entries.
        /// </summary>
        Dictionary<string, string> Content { get; }
        Dictionary<string, string> Images { get; }

        /// <summary>
        /// The tracker is settable and may be swapped between runs. The interface itself never
        /// requires it to be non-null.
        /// </summary>
        IProgressTracker ProgressTracker { get; set; }
        string DocLibrary { get; set; }
        DateTime PublishDate { get; set; }
        DocumentationLogoManager DocLogoManager { get; set; }
        bool IgnoreFormat { get; set; }

        void Open(DiagramModel project, Hashtable htImages, string filePath);
        void BuildFrontPage(string productName);
        void CreateTOC(string tableOfContentsLabel);
        void SetPageHeader(string headerText);
        void SetPageFooter(string pageNumberLabel, string pageNumberLabelOf, string footerText);

        /// <summary>
        /// Under code access security, this LinkDemand requires the immediate caller to hold
        /// unrestricted EnvironmentPermission, checked when the call is linked rather than by a
        /// full stack walk. Publish carries the same demand.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        void Close();
        /// <summary>
        /// ForceClose is declared without the permission demand that Close carries.
        /// </summary>
        void ForceClose();

        void SetProjectTitle(string text);

        void OpenDiagrams();
        void CloseDiagrams();
        void OpenDiagram(Collaboration diagram);
        /// <summary>
        /// CloseDiagram, CloseProcess and CloseElement take no argument. An implementation must
        /// therefore track the open diagram, process or element itself, and the caller is
        /// responsible for pairing each Close with its Open.
        /// </summary>
        void CloseDiagram();
        void SetDiagramTitle(string text);
        void SetDiagramImage(string id, string imgFilePath, int width, string Namespace);
        void SetDiagramVersionAndAuthor(string versionLabel, string version, string authorLabel, string author);
        void SetCategory(string categoryName);

        void SetEmbeddedSubProcessImage(string embSubProcId, string embSubProcName, string imgSubProcFilePath, int imgWidth);

        void OpenProcess(string diagId, string processId, bool isEmbeddedSubProcess, string diagramName);
        void CloseProcess();
        void SetProcessTitle(string text, string imgFilePath);

        void OpenElements();
        void CloseElements();
        void SetElementsTitle(string text);
        void SetElementTitle(string text, string imgFilePath, string idElement);
        void SetElementDocumentation(string tfName, string tfDescription, string tfvContent, bool indent);
        void SetElementDocumentationWithImage(string tfName, string tfDescription, string tfvContent);
        void SetDescription(string title, string text);
        void SetPerformers(string title, string performers);

        void SetParticipantsTitle(string text);
        void SetParticipantDoocumentation(string name, string type, string text);

        void InsertLineBreak();
        void InsertPageBreak();

        void OpenProcesses();
        void CloseProcesses();

        void OpenElement(string diagId, string subprocId);
        void CloseElement();

        void OpenParticipants();
        void CloseParticipants();

        void OpenParticipant();
        void CloseParticipant();

        void OpenDocumentationElements();
        void CloseDocumentationElements();

        void OpenDocumentationElement();
        void CloseDocumentationElement();

        void OpenDescription();
        void CloseDescription();

        void OpenPerformers();
        void ClosePerformers();

        void OpenTitle();
        void CloseTitle();

        void OpenIndentText();
        void CloseIndentText();

        void OpenEmbeddedSubprocesses();
        void CloseEmbeddedSubprocesses();

        void UpdateTOC();
        /// <summary>
        /// SetTable and SetTableLikeList have identical parameter lists, so only the method name
        /// selects the layout. The same column collection and row list can be passed to either.
        /// </summary>
        void SetTable(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values);
        void SetTableLikeList(string title, ExtendedAttributeCollection<ElementType> tableColumns, List<TableRowValues> values);

        void SetTextWithTab(string text, int bold, int numberTabs);
        void SetTitle(string text);
        void SetHyperlink(string title, string text, ExtendedAttributeType customPropertyType);
        /// <summary>
        /// The overloads differ by argument count and types. Four doubles plus three strings (7
        /// arguments) picks this one. Eight doubles plus three strings (11) picks the four-point
        /// form, three doubles plus three strings (6) the x1, y1, r form, and four doubles plus
        /// five strings (9) the destination-link form.
        /// </summary>
        void SetGraphicalProperties(double x1, double y1, double x2, double y2, string name, string type, string elementId);
        void SetGraphicalProperties(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, string name, string type, string elementId);
        void SetGraphicalProperties(double x1, double y1, double r, string name, string type, string elementId);
        // Graphical Properties with destination link
        void SetGraphicalProperties(double x1, double y1, double x2, double y2, string name, string type, string elementId, string destLink, string Namespace);
        void SetPrireNorLogoGraphicalProperties(double x1, double y1, double x2, double y2, string link);

        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        void Publish(string server, string user, string password, string Namespace);

        void SetImageArtifactImage(string path);

        /// <summary>
        /// Receives the model, diagram, image table, temporary image path, namespace and diagram
        /// bounds in one call, unlike the fine-grained Set* members.
        /// </summary>
        void SetDiagramDocumentation(DiagramModel model, Collaboration diagram, Hashtable htImages, string tempImagesPath, String @namespace, RectangleF diagramBounds);
    }
}
