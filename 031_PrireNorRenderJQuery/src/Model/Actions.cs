using System;

namespace PrireNor.Render.JQuery.Model
{
    /// <summary>
    /// Enum to receive action requests
    /// </summary>
    public enum Actions
    {
        NEWCASE,
        NEXT,
        SAVE,
        BACK,
        LOADFORM,
        PROCESSPROPERTYVALUE,
        ADDFILE,
        ADDRELATION,
        ADDRELATIONWITHDATA,
        REMOVERELATION,
        SAVERELATION,
        ROLLBACK,
        EDITRELATION,
        SEARCHFORM,
        SUBMITONCHANGE,
        SAVEUSER,

        // Letter actions
        GETLETTER,
        /// <summary>
        /// Handled by UpdateLetterController, which stores the raw request body as the letter data.
        /// </summary>
        UPDATELETTER,

        // MULTIACTION
        MULTIACTION,

        // Save file
        SAVEFILE,

        // Entity manager actions
        SAVEUSERIMAGE,
        /// <summary>
        /// The file and user image actions sit in the middle of the enum, so adding members before
        /// them changes the numbers of every later member.
        /// </summary>
        DELETEUSERIMAGE,

        /// <summary>
        /// Refreshes the content of a given render control.
        /// </summary>
        REFRESH,

        /// <summary>
        /// Question to know if the case can generate a letter in the current activity
        /// </summary>
        CANGENERATELETTER,

        /// <summary>
        /// Submit data of a control
        /// </summary>
        SUBMITDATA,

        /// <summary>
        /// Execute a Rule
        /// </summary>
        EXECUTERULE,

        /// <summary>
        /// Refresh data for Control in render mode
        /// </summary>
        REFRESHGRIDCELL,

        /// <summary>
        /// Execute Interface
        /// </summary>
        EXECUTEINTERFACE,

        /// <summary>
        /// Execute Pipeline
        /// </summary>
        EXECUTEPIPELINE,

        /// <summary>
        /// Load an form in offline mode for mobile devices
        /// </summary>
        LOADFORMOFFLINE,

        /// <summary>
        /// Load entity management form in offline mode for mobile devices
        /// </summary>
        LOADENTITYFORM,

        /// <summary>
        /// Query form for the entities
        /// </summary>
        QUERYFORM,
        /// <summary>
        /// Query form for the user admonistracion
        /// </summary>
        LOADUSERADMINFORM,        

        /// <summary>
        /// Load User Preferences Form
        /// </summary>
        LOADUSERPREFERENCESFORM,

        /// <summary>
        /// Call SAP
        /// </summary>
        EXECUTESAP,

        /// <summary>
        /// Call SAP Resource From Cloud
        /// </summary>
        EXECUTESAPCLOUD,

        /// <summary>
        /// Load Start class
        /// </summary>
        LOADSTARTFORM,
        /// <summary>
        /// These members come after the documented ones, and new ones are appended at the end so
        /// existing values stay the same.
        /// </summary>
        CREATENEWCASE,

        LOADTEMPLATE,

        /// <summary>
        /// Execute Connector
        /// </summary>
        EXECUTECONNECTOR,
        PROCESSPROPERTYVALUETEMPLATE,

        SAVEFORMLINKRELATION,

        COMMIT,

        CHECKPOINT,

        /// <summary>
        /// Save user preferences
        /// </summary>
        SAVEUSERPREFERENCES,
        /// <summary>
        /// The last members are appended after SAVEUSERPREFERENCES, so their values depend on this
        /// position.
        /// </summary>
        INVALIDATEPAGECACHE,
        NEXTWITHOUTVALIDATIONS,
        TRYSAVE,
        TRYNEXT,
        // Actions the controllers name (partial start form, file delete).
        LOADSTARTFORMPARTIAL,
        DELETEFILE,
        // Actions 072's letter/render handlers parse from the request by name.
        EDITLETTER,
        GENERATELETTERSTATUS,
        ADDCASE
    }

    /// <summary>
    /// Enum to the request contexts
    /// </summary>
    public enum ContextType
    {
        /// <summary>
        /// The context types are numbered from zero in declaration order.
        /// </summary>
        PROCESS,
        ENTITYMANAGEMENT,
        METADATA,
        START,
        ENTITYTEMPLATE,
        // Context types AbstractModel.GetModelFacade names (they share the JSON facade).
        Json,
        Portal,
        CMCase,
        DM
    }

}
