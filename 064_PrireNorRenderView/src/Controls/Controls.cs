/*
 * Serializable control types for the page. Each adds only the settings of its kind to Control, and
 * ModelFacade creates them per render kind and fills them.
 */
using System;

namespace PrireNor.Render.Controls
{
    [Serializable]
    public class Check : Control
    {
        /// <summary>
        /// SetValue in ModelFacade stores the case's value here, null when the case has none.
        /// </summary>
        public object Value { get; set; }
        public bool SubmitOnChange { get; set; }
    }

    [Serializable]
    public class YesNo : Control
    {
        public object Value { get; set; }
        public bool SubmitOnChange { get; set; }
    }

    [Serializable]
    public class Hidden : Control
    {
        public object Value { get; set; }
        /// <summary>
        /// ModelFacade always creates Hidden with Visible set to false.
        /// </summary>
        public bool Visible { get; set; }
    }

    [Serializable]
    public class Button : Control
    {
        public string Title { get; set; }
        /// <summary>
        /// Guid.Empty when the render has no button rule.
        /// </summary>
        public Guid IdRule { get; set; }
    }

    /// <summary>
    /// Label, Letter, SearchList, UserField and Association add nothing; the type alone tells the
    /// page the kind of control.
    /// </summary>
    [Serializable]
    public class Label : Control
    {
    }

    [Serializable]
    public class Link : Control
    {
        public int IdDisplayForm { get; set; }
    }

    [Serializable]
    public class Upload : Control
    {
        /// <summary>
        /// The uploaded files (FileUploadRecord).
        /// </summary>
        public object Value { get; set; }
        public bool AllowDelete { get; set; }
        public bool SendDocsButton { get; set; }
        public int MaxFiles { get; set; }
        public string ValidExtensions { get; set; }
    }

    [Serializable]
    public class Letter : Control
    {
    }

    [Serializable]
    public class SearchList : Control
    {
    }

    [Serializable]
    public class UserField : Control
    {
    }

    [Serializable]
    public class Association : Control
    {
    }

    /// <summary>
    /// Kind of value a join search looks up.
    /// </summary>
    public enum EJoinSearchType
    {
        /// <summary>
        /// Text for the JoinSearchField render kind, Number for JoinSearchNumber.
        /// </summary>
        Text,
        Number
    }

    [Serializable]
    public class JoinSearch : Control
    {
        public EJoinSearchType JoinSearchType { get; set; }
    }

    [Serializable]
    public class JoinSearchDialog : Control
    {
        /// <summary>
        /// ModelFacade sets IdRelatedEntity (0 without a related entity), IdDisplayForm and Filter;
        /// the other members keep their defaults there.
        /// </summary>
        public int IdRelatedEntity { get; set; }
        public int IdDisplayForm { get; set; }
        public string DisplayAttrib { get; set; }
        public string OrderAttrib { get; set; }
        public string Filter { get; set; }
        public object Value { get; set; }
        public object DisplayValue { get; set; }
    }
}
