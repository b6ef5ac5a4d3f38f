/*
 * Defines a fixed catalogue of 75 file entries, each a folder, a file name, a key string and a
 * FilePathDefinition value, and exposes them both as static readonly fields and as a lookup keyed
 * by integer Id. The private constructor means no entries exist beyond the ones declared here. The
 * Table and Column attributes map the class and four of its properties to a persistence table.
 * Constants builds its dictionary from the static fields on first use and returns that same
 * dictionary afterwards. Ids run from 1 to 75 with no repeats.
 */
using System;


namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Constant
{



    /// <summary>
    /// Binds the class to the persistence table BAWPfilePath and passes the default value of
    /// TableContentType as the content type. The persistence attributes sit on the read-only
    /// properties below, not on the private fields.
    /// </summary>
    [PrireNor.PL.PersistenceEngine.Attributes.Table("BAWPfilePath", default(PrireNor.PL.PersistenceEngine.Attributes.TableContentType))]
    public class FilePath
    {

        /// <summary>
        /// Holds the Id-keyed lookup. It has no initializer, so it stays null until the Constants
        /// getter first runs and fills it.
        /// </summary>
        private static PrireNor.Commons.Collections.CDictionary<int, FilePath> _constants;

        /// <summary>
        /// Integer key of the entry. Constants uses it as the dictionary key, and the Id property
        /// returns it under the column idFilePath.
        /// </summary>
        private int _id;

        /// <summary>
        /// Folder part of the location, relative and written with backslash separators. It keeps
        /// its trailing backslash, so joining it with _FileName gives a full relative path. For
        /// example, "img\wizard\" plus "merlin1.gif" gives img\wizard\merlin1.gif. It is an empty
        /// string for files that sit at the root.
        /// </summary>
        private string _FilePath;

        /// <summary>
        /// Bare file name with its extension. It is not unique across entries: id 63 and id 64 both
        /// use overTree.gif, but in different folders.
        /// </summary>
        private string _FileName;

        /// <summary>
        /// Despite its name, this holds an identifier-style key such as "Img_wizard_merlin1_gif",
        /// not the folder joined with the file name. Two pairs of entries share a value: ids 16 and
        /// 45, and ids 25 and 52. So this field cannot serve as a unique key.
        /// </summary>
        private string _fullPath;

        /// <summary>
        /// Enum value that pairs with this entry. It is set once in the constructor and only read
        /// through the Type property.
        /// </summary>
        private FilePathDefinition _type;

        /// <summary>
        /// Gives Id-based access to every declared entry, for callers that hold an integer such as
        /// a stored idFilePath rather than a field reference.
        /// </summary>
        public static PrireNor.Commons.Collections.CDictionary<int, FilePath> Constants
        {
            get
            {
                // Builds the dictionary only on the first call. Later calls skip the block and
                // reuse it. The static readonly fields have already been initialized by the time
                // this getter reads _constants, so every value added below is a constructed
                // instance, not null.
                if ((_constants == null))
                {
                    _constants = new PrireNor.Commons.Collections.CDictionary<int, FilePath>();
                    // One Add per declared field, 75 in total. Each key comes from the entry's own
                    // Id, so a typo cannot give an entry a key different from its Id. Because ids
                    // 1 to 75 each occur once, no key is added twice.
                    _constants.Add(PrireNor_Render_resources_xml.Id, PrireNor_Render_resources_xml);
                    _constants.Add(PrireNor_UI_resources_xml.Id, PrireNor_UI_resources_xml);
                    _constants.Add(Css_WorkPortal_WPCustomStyles_css.Id, Css_WorkPortal_WPCustomStyles_css);
                    _constants.Add(Img_img_barra_Logo_gif.Id, Img_img_barra_Logo_gif);
                    _constants.Add(Img_wizard_merlin1_gif.Id, Img_wizard_merlin1_gif);
                    _constants.Add(Img_wizard_merlin2_gif.Id, Img_wizard_merlin2_gif);
                    _constants.Add(Img_wizard_merlin3_gif.Id, Img_wizard_merlin3_gif);
                    _constants.Add(Img_wizard_merlin4_gif.Id, Img_wizard_merlin4_gif);
                    _constants.Add(Img_wizard_merlin5_gif.Id, Img_wizard_merlin5_gif);
                    _constants.Add(Img_wizard_merlin6_gif.Id, Img_wizard_merlin6_gif);
                    _constants.Add(Js_WPSettings_js.Id, Js_WPSettings_js);
                    _constants.Add(UI_en_properties.Id, UI_en_properties);
                    _constants.Add(UI_es_properties.Id, UI_es_properties);
                    _constants.Add(Img_WorkPortal_WPLeftButton_gif.Id, Img_WorkPortal_WPLeftButton_gif);
                    _constants.Add(Img_WorkPortal_WPMiddleButton_jpg.Id, Img_WorkPortal_WPMiddleButton_jpg);
                    _constants.Add(Img_WorkPortal_WPMiddleButtonH_jpg.Id, Img_WorkPortal_WPMiddleButtonH_jpg);
                    _constants.Add(Img_WorkPortal_WPRightButton_gif.Id, Img_WorkPortal_WPRightButton_gif);
                    _constants.Add(Img_WorkPortal_FrameHeader_FrameHeaderBg_jpg.Id, Img_WorkPortal_FrameHeader_FrameHeaderBg_jpg);
                    _constants.Add(Img_WorkPortal_FrameHeader_FrameHeaderClose_jpg.Id, Img_WorkPortal_FrameHeader_FrameHeaderClose_jpg);
                    _constants.Add(Img_WorkPortal_FrameHeader_FrameHeaderCloseHover_jpg.Id, Img_WorkPortal_FrameHeader_FrameHeaderCloseHover_jpg);
                    _constants.Add(Img_WorkPortal_FrameHeader_FrameHeaderLeft_jpg.Id, Img_WorkPortal_FrameHeader_FrameHeaderLeft_jpg);
                    _constants.Add(Img_WorkPortal_FrameHeader_FrameHeaderRefresh_jpg.Id, Img_WorkPortal_FrameHeader_FrameHeaderRefresh_jpg);
                    _constants.Add(Img_WorkPortal_FrameHeader_FrameHeaderRefreshHover_jpg.Id, Img_WorkPortal_FrameHeader_FrameHeaderRefreshHover_jpg);
                    _constants.Add(Img_WorkPortal_FrameHeader_FrameHeaderRight_jpg.Id, Img_WorkPortal_FrameHeader_FrameHeaderRight_jpg);
                    // This field holds Id 52 even though its neighbours here hold ids 24 and 26.
                    // Lookup goes by key, so the position of an Add in this list does not change
                    // which entry a key returns.
                    _constants.Add(Img_WorkPortal_LocationFrame_LFBg_jpg.Id, Img_WorkPortal_LocationFrame_LFBg_jpg);
                    _constants.Add(Img_WorkPortal_LocationFrame_LFRightImage_jpg.Id, Img_WorkPortal_LocationFrame_LFRightImage_jpg);
                    _constants.Add(Img_WorkPortal_LocationFrame_LFLeftImage_jpg.Id, Img_WorkPortal_LocationFrame_LFLeftImage_jpg);
                    _constants.Add(Img_WorkPortal_Menu_PrireNorLogo_jpg.Id, Img_WorkPortal_Menu_PrireNorLogo_jpg);
                    _constants.Add(Img_WorkPortal_Menu_icon_search_jpg.Id, Img_WorkPortal_Menu_icon_search_jpg);
                    _constants.Add(Img_WorkPortal_Menu_right_search_jpg.Id, Img_WorkPortal_Menu_right_search_jpg);
                    _constants.Add(Img_WorkPortal_Menu_SearchBg_jpg.Id, Img_WorkPortal_Menu_SearchBg_jpg);
                    _constants.Add(Img_WorkPortal_Menu_WPMenuBg_jpg.Id, Img_WorkPortal_Menu_WPMenuBg_jpg);
                    _constants.Add(Img_WorkPortal_Menu_header_Left_jpg.Id, Img_WorkPortal_Menu_header_Left_jpg);
                    _constants.Add(Img_WorkPortal_Menu_leftmenu_jpg.Id, Img_WorkPortal_Menu_leftmenu_jpg);
                    _constants.Add(Img_WorkPortal_Menu_rightmenu_jpg.Id, Img_WorkPortal_Menu_rightmenu_jpg);
                    _constants.Add(Img_WorkPortal_Menu_WPMenuBarBg_jpg.Id, Img_WorkPortal_Menu_WPMenuBarBg_jpg);
                    _constants.Add(Img_WorkPortal_StatusBar_dividerShort_jpg.Id, Img_WorkPortal_StatusBar_dividerShort_jpg);
                    _constants.Add(Img_WorkPortal_StatusBar_StatusBarBg_jpg.Id, Img_WorkPortal_StatusBar_StatusBarBg_jpg);
                    _constants.Add(Img_wizard_globo_gif.Id, Img_wizard_globo_gif);
                    _constants.Add(Img_wizard_Close_gif.Id, Img_wizard_Close_gif);
                    _constants.Add(Img_wizard_Open_gif.Id, Img_wizard_Open_gif);
                    _constants.Add(Img_WorkPortal_LocationFrame_BarNext_gif.Id, Img_WorkPortal_LocationFrame_BarNext_gif);
                    _constants.Add(Img_WorkPortal_LocationFrame_BarPrev_gif.Id, Img_WorkPortal_LocationFrame_BarPrev_gif);
                    _constants.Add(Img_WorkPortal_LocationFrame_BarRefresh_gif.Id, Img_WorkPortal_LocationFrame_BarRefresh_gif);
                    // Adds Id 45. It points at the same folder and file as Id 16 and carries the
                    // same key string. The two differ only in Id and in their FilePathDefinition
                    // value, and a lookup by 16 or by 45 returns the matching one of the two.
                    _constants.Add(Img_WorkPortal_WPMiddleButtonH__jpg.Id, Img_WorkPortal_WPMiddleButtonH__jpg);
                    _constants.Add(Img_WorkPortal_Frames_LeftTabBg_jpg.Id, Img_WorkPortal_Frames_LeftTabBg_jpg);
                    _constants.Add(Img_WorkPortal_Frames_LeftTabBg1_jpg.Id, Img_WorkPortal_Frames_LeftTabBg1_jpg);
                    _constants.Add(Img_WorkPortal_LocationFrame_TopBorder_jpg.Id, Img_WorkPortal_LocationFrame_TopBorder_jpg);
                    _constants.Add(Img_WorkPortal_PageBg_jpg.Id, Img_WorkPortal_PageBg_jpg);
                    _constants.Add(Img_WorkPortal_middleGroup_jpg.Id, Img_WorkPortal_middleGroup_jpg);
                    _constants.Add(Img_WorkPortal_ContextMenu_gradient_jpg.Id, Img_WorkPortal_ContextMenu_gradient_jpg);
                    // Adds Id 25, whose field name ends in a double underscore. It points at the
                    // same LFBg.jpg as Id 52, added earlier in this list, so both ids resolve to
                    // an entry for that one file.
                    _constants.Add(Img_WorkPortal_LocationFrame_LFBg__jpg.Id, Img_WorkPortal_LocationFrame_LFBg__jpg);
                    _constants.Add(Img_WorkPortal_LeftGroup_jpg.Id, Img_WorkPortal_LeftGroup_jpg);
                    _constants.Add(Img_WorkPortal_GroupBorder_jpg.Id, Img_WorkPortal_GroupBorder_jpg);
                    _constants.Add(Img_WorkPortal_RightGroupExp_jpg.Id, Img_WorkPortal_RightGroupExp_jpg);
                    _constants.Add(Img_WorkPortal_RightGroupExpOver_jpg.Id, Img_WorkPortal_RightGroupExpOver_jpg);
                    _constants.Add(Img_WorkPortal_RightGroup_jpg.Id, Img_WorkPortal_RightGroup_jpg);
                    _constants.Add(Img_WorkPortal_RightGroupOver_jpg.Id, Img_WorkPortal_RightGroupOver_jpg);
                    _constants.Add(Img_WorkPortal_middle_toggle_left_gif.Id, Img_WorkPortal_middle_toggle_left_gif);
                    _constants.Add(Img_WorkPortal_middle_toggle_right_gif.Id, Img_WorkPortal_middle_toggle_right_gif);
                    _constants.Add(Img_WorkPortal_fond_closer_a_gif.Id, Img_WorkPortal_fond_closer_a_gif);
                    _constants.Add(Img_WorkPortal_fond_closer_b_gif.Id, Img_WorkPortal_fond_closer_b_gif);
                    _constants.Add(Img_WorkPortal_Tree_overTree_gif.Id, Img_WorkPortal_Tree_overTree_gif);
                    _constants.Add(Img_WorkPortal_ContextMenu_overTree_gif.Id, Img_WorkPortal_ContextMenu_overTree_gif);
                    _constants.Add(Img_graphicanalysis_widgets_gif.Id, Img_graphicanalysis_widgets_gif);
                    _constants.Add(Img_graphicanalysis_marc_der_cent_gif.Id, Img_graphicanalysis_marc_der_cent_gif);
                    _constants.Add(Img_graphicanalysis_marc_inf_cent_gif.Id, Img_graphicanalysis_marc_inf_cent_gif);
                    _constants.Add(Img_graphicanalysis_marc_Inf_der_gif.Id, Img_graphicanalysis_marc_Inf_der_gif);
                    _constants.Add(Img_graphicanalysis_marc_Inf_izq_gif.Id, Img_graphicanalysis_marc_Inf_izq_gif);
                    _constants.Add(Img_graphicanalysis_marc_left_Cent_gif.Id, Img_graphicanalysis_marc_left_Cent_gif);
                    _constants.Add(Img_graphicanalysis_marc_sup_cent_gif.Id, Img_graphicanalysis_marc_sup_cent_gif);
                    _constants.Add(Img_graphicanalysis_marc_Sup_der_gif.Id, Img_graphicanalysis_marc_Sup_der_gif);
                    _constants.Add(Img_graphicanalysis_marc_Sup_izq_gif.Id, Img_graphicanalysis_marc_Sup_izq_gif);
                    _constants.Add(Img_graphicanalysis_topwidgets_gif.Id, Img_graphicanalysis_topwidgets_gif);
                    // Last Add, for Id 75. A new entry needs both its own field below and its own
                    // Add here; an entry with a field but no Add can be reached by field reference
                    // but not by Id.
                    _constants.Add(Img_WorkPortal_LocationFrame_BarList_gif.Id, Img_WorkPortal_LocationFrame_BarList_gif);
                }
                // After the first call this returns the very dictionary object built earlier. All
                // callers therefore see the same instance.
                return _constants;
            }
        }

        /// <summary>
        /// First entry, Id 1. Its folder is an empty string, so the file name alone gives its
        /// relative location, here a file at the root.
        /// </summary>
        public static readonly FilePath PrireNor_Render_resources_xml = new FilePath(1, "", "PrireNor.Render.resources.xml", "PrireNor_Render_resources_xml", FilePathDefinition.PrireNor_Render_resources_xml);

        public static readonly FilePath PrireNor_UI_resources_xml = new FilePath(2, "", "PrireNor.UI.resources.xml", "PrireNor_UI_resources_xml", FilePathDefinition.PrireNor_UI_resources_xml);

        /// <summary>
        /// From here on, folders are relative and end in a backslash. The doubled backslash in
        /// source is a single backslash in the runtime string, so this folder is css\WorkPortal\.
        /// </summary>
        public static readonly FilePath Css_WorkPortal_WPCustomStyles_css = new FilePath(3, "css\\WorkPortal\\", "WPCustomStyles.css", "Css_WorkPortal_WPCustomStyles_css", FilePathDefinition.Css_WorkPortal_WPCustomStyles_css);

        public static readonly FilePath Img_img_barra_Logo_gif = new FilePath(4, "img\\img\\barra\\", "Logo.gif", "Img_img_barra_Logo_gif", FilePathDefinition.Img_img_barra_Logo_gif);

        /// <summary>
        /// Ids 5 to 10 form a run of six images in the same folder. They differ only in the digit
        /// of the file name and in their enum member.
        /// </summary>
        public static readonly FilePath Img_wizard_merlin1_gif = new FilePath(5, "img\\wizard\\", "merlin1.gif", "Img_wizard_merlin1_gif", FilePathDefinition.Img_wizard_merlin1_gif);

        public static readonly FilePath Img_wizard_merlin2_gif = new FilePath(6, "img\\wizard\\", "merlin2.gif", "Img_wizard_merlin2_gif", FilePathDefinition.Img_wizard_merlin2_gif);

        public static readonly FilePath Img_wizard_merlin3_gif = new FilePath(7, "img\\wizard\\", "merlin3.gif", "Img_wizard_merlin3_gif", FilePathDefinition.Img_wizard_merlin3_gif);

        public static readonly FilePath Img_wizard_merlin4_gif = new FilePath(8, "img\\wizard\\", "merlin4.gif", "Img_wizard_merlin4_gif", FilePathDefinition.Img_wizard_merlin4_gif);

        public static readonly FilePath Img_wizard_merlin5_gif = new FilePath(9, "img\\wizard\\", "merlin5.gif", "Img_wizard_merlin5_gif", FilePathDefinition.Img_wizard_merlin5_gif);

        public static readonly FilePath Img_wizard_merlin6_gif = new FilePath(10, "img\\wizard\\", "merlin6.gif", "Img_wizard_merlin6_gif", FilePathDefinition.Img_wizard_merlin6_gif);

        /// <summary>
        /// Id 11 is the only entry under js\. All the other non-root entries live under css\ or
        /// img\.
        /// </summary>
        public static readonly FilePath Js_WPSettings_js = new FilePath(11, "js\\", "WPSettings.js", "Js_WPSettings_js", FilePathDefinition.Js_WPSettings_js);

        /// <summary>
        /// Ids 12 and 13 sit at the root, as ids 1 and 2 do, and differ only in the language
        /// segment of the file name. They are the last root-level entries; every later one has a
        /// folder.
        /// </summary>
        public static readonly FilePath UI_en_properties = new FilePath(12, "", "UI.en.properties", "UI_en_properties", FilePathDefinition.UI_en_properties);

        public static readonly FilePath UI_es_properties = new FilePath(13, "", "UI.es.properties", "UI_es_properties", FilePathDefinition.UI_es_properties);

        public static readonly FilePath Img_WorkPortal_WPLeftButton_gif = new FilePath(14, "img\\WorkPortal\\", "WPLeftButton.gif", "Img_WorkPortal_WPLeftButton_gif", FilePathDefinition.Img_WorkPortal_WPLeftButton_gif);

        public static readonly FilePath Img_WorkPortal_WPMiddleButton_jpg = new FilePath(15, "img\\WorkPortal\\", "WPMiddleButton.jpg", "Img_WorkPortal_WPMiddleButton_jpg", FilePathDefinition.Img_WorkPortal_WPMiddleButton_jpg);

        /// <summary>
        /// Id 16. Id 45 points at the same WPMiddleButtonH.jpg and stores the same key string, but
        /// uses a different enum member.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_WPMiddleButtonH_jpg = new FilePath(16, "img\\WorkPortal\\", "WPMiddleButtonH.jpg", "Img_WorkPortal_WPMiddleButtonH_jpg", FilePathDefinition.Img_WorkPortal_WPMiddleButtonH_jpg);

        public static readonly FilePath Img_WorkPortal_WPRightButton_gif = new FilePath(17, "img\\WorkPortal\\", "WPRightButton.gif", "Img_WorkPortal_WPRightButton_gif", FilePathDefinition.Img_WorkPortal_WPRightButton_gif);

        /// <summary>
        /// Ids 18 to 24 share the folder img\WorkPortal\FrameHeader\ and are declared in a
        /// contiguous run.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_FrameHeader_FrameHeaderBg_jpg = new FilePath(18, "img\\WorkPortal\\FrameHeader\\", "FrameHeaderBg.jpg", "Img_WorkPortal_FrameHeader_FrameHeaderBg_jpg", FilePathDefinition.Img_WorkPortal_FrameHeader_FrameHeaderBg_jpg);

        public static readonly FilePath Img_WorkPortal_FrameHeader_FrameHeaderClose_jpg = new FilePath(19, "img\\WorkPortal\\FrameHeader\\", "FrameHeaderClose.jpg", "Img_WorkPortal_FrameHeader_FrameHeaderClose_jpg", FilePathDefinition.Img_WorkPortal_FrameHeader_FrameHeaderClose_jpg);

        public static readonly FilePath Img_WorkPortal_FrameHeader_FrameHeaderCloseHover_jpg = new FilePath(20, "img\\WorkPortal\\FrameHeader\\", "FrameHeaderCloseHover.jpg", "Img_WorkPortal_FrameHeader_FrameHeaderCloseHover_jpg", FilePathDefinition.Img_WorkPortal_FrameHeader_FrameHeaderCloseHover_jpg);

        public static readonly FilePath Img_WorkPortal_FrameHeader_FrameHeaderLeft_jpg = new FilePath(21, "img\\WorkPortal\\FrameHeader\\", "FrameHeaderLeft.jpg", "Img_WorkPortal_FrameHeader_FrameHeaderLeft_jpg", FilePathDefinition.Img_WorkPortal_FrameHeader_FrameHeaderLeft_jpg);

        public static readonly FilePath Img_WorkPortal_FrameHeader_FrameHeaderRefresh_jpg = new FilePath(22, "img\\WorkPortal\\FrameHeader\\", "FrameHeaderRefresh.jpg", "Img_WorkPortal_FrameHeader_FrameHeaderRefresh_jpg", FilePathDefinition.Img_WorkPortal_FrameHeader_FrameHeaderRefresh_jpg);

        public static readonly FilePath Img_WorkPortal_FrameHeader_FrameHeaderRefreshHover_jpg = new FilePath(23, "img\\WorkPortal\\FrameHeader\\", "FrameHeaderRefreshHover.jpg", "Img_WorkPortal_FrameHeader_FrameHeaderRefreshHover_jpg", FilePathDefinition.Img_WorkPortal_FrameHeader_FrameHeaderRefreshHover_jpg);

        public static readonly FilePath Img_WorkPortal_FrameHeader_FrameHeaderRight_jpg = new FilePath(24, "img\\WorkPortal\\FrameHeader\\", "FrameHeaderRight.jpg", "Img_WorkPortal_FrameHeader_FrameHeaderRight_jpg", FilePathDefinition.Img_WorkPortal_FrameHeader_FrameHeaderRight_jpg);

        /// <summary>
        /// Id 25. Its field name ends in a double underscore, yet its key string and enum member
        /// are the single-underscore forms. The field at Id 52 has the reverse pairing. Code that
        /// needs a specific Id should check it here, not infer it from the field name.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_LocationFrame_LFBg__jpg = new FilePath(25, "img\\WorkPortal\\LocationFrame\\", "LFBg.jpg", "Img_WorkPortal_LocationFrame_LFBg_jpg", FilePathDefinition.Img_WorkPortal_LocationFrame_LFBg_jpg);

        public static readonly FilePath Img_WorkPortal_LocationFrame_LFRightImage_jpg = new FilePath(26, "img\\WorkPortal\\LocationFrame\\", "LFRightImage.jpg", "Img_WorkPortal_LocationFrame_LFRightImage_jpg", FilePathDefinition.Img_WorkPortal_LocationFrame_LFRightImage_jpg);

        public static readonly FilePath Img_WorkPortal_LocationFrame_LFLeftImage_jpg = new FilePath(27, "img\\WorkPortal\\LocationFrame\\", "LFLeftImage.jpg", "Img_WorkPortal_LocationFrame_LFLeftImage_jpg", FilePathDefinition.Img_WorkPortal_LocationFrame_LFLeftImage_jpg);

        /// <summary>
        /// Ids 28 to 36 share the folder img\WorkPortal\Menu\. Each file name differs, so within
        /// this folder the file name alone tells the entries apart.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_Menu_PrireNorLogo_jpg = new FilePath(28, "img\\WorkPortal\\Menu\\", "PrireNorLogo.jpg", "Img_WorkPortal_Menu_PrireNorLogo_jpg", FilePathDefinition.Img_WorkPortal_Menu_PrireNorLogo_jpg);

        public static readonly FilePath Img_WorkPortal_Menu_icon_search_jpg = new FilePath(29, "img\\WorkPortal\\Menu\\", "icon_search.jpg", "Img_WorkPortal_Menu_icon_search_jpg", FilePathDefinition.Img_WorkPortal_Menu_icon_search_jpg);

        public static readonly FilePath Img_WorkPortal_Menu_right_search_jpg = new FilePath(30, "img\\WorkPortal\\Menu\\", "right_search.jpg", "Img_WorkPortal_Menu_right_search_jpg", FilePathDefinition.Img_WorkPortal_Menu_right_search_jpg);

        public static readonly FilePath Img_WorkPortal_Menu_SearchBg_jpg = new FilePath(31, "img\\WorkPortal\\Menu\\", "SearchBg.jpg", "Img_WorkPortal_Menu_SearchBg_jpg", FilePathDefinition.Img_WorkPortal_Menu_SearchBg_jpg);

        public static readonly FilePath Img_WorkPortal_Menu_WPMenuBg_jpg = new FilePath(32, "img\\WorkPortal\\Menu\\", "WPMenuBg.jpg", "Img_WorkPortal_Menu_WPMenuBg_jpg", FilePathDefinition.Img_WorkPortal_Menu_WPMenuBg_jpg);

        public static readonly FilePath Img_WorkPortal_Menu_header_Left_jpg = new FilePath(33, "img\\WorkPortal\\Menu\\", "header_Left.jpg", "Img_WorkPortal_Menu_header_Left_jpg", FilePathDefinition.Img_WorkPortal_Menu_header_Left_jpg);

        public static readonly FilePath Img_WorkPortal_Menu_leftmenu_jpg = new FilePath(34, "img\\WorkPortal\\Menu\\", "leftmenu.jpg", "Img_WorkPortal_Menu_leftmenu_jpg", FilePathDefinition.Img_WorkPortal_Menu_leftmenu_jpg);

        public static readonly FilePath Img_WorkPortal_Menu_rightmenu_jpg = new FilePath(35, "img\\WorkPortal\\Menu\\", "rightmenu.jpg", "Img_WorkPortal_Menu_rightmenu_jpg", FilePathDefinition.Img_WorkPortal_Menu_rightmenu_jpg);

        public static readonly FilePath Img_WorkPortal_Menu_WPMenuBarBg_jpg = new FilePath(36, "img\\WorkPortal\\Menu\\", "WPMenuBarBg.jpg", "Img_WorkPortal_Menu_WPMenuBarBg_jpg", FilePathDefinition.Img_WorkPortal_Menu_WPMenuBarBg_jpg);

        /// <summary>
        /// Ids 37 and 38 are the only entries in img\WorkPortal\StatusBar\.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_StatusBar_dividerShort_jpg = new FilePath(37, "img\\WorkPortal\\StatusBar\\", "dividerShort.jpg", "Img_WorkPortal_StatusBar_dividerShort_jpg", FilePathDefinition.Img_WorkPortal_StatusBar_dividerShort_jpg);

        public static readonly FilePath Img_WorkPortal_StatusBar_StatusBarBg_jpg = new FilePath(38, "img\\WorkPortal\\StatusBar\\", "StatusBarBg.jpg", "Img_WorkPortal_StatusBar_StatusBarBg_jpg", FilePathDefinition.Img_WorkPortal_StatusBar_StatusBarBg_jpg);

        /// <summary>
        /// Ids 39 to 41 return to img\wizard\, the folder already used by ids 5 to 10. So entries
        /// in one folder are not always numbered consecutively.
        /// </summary>
        public static readonly FilePath Img_wizard_globo_gif = new FilePath(39, "img\\wizard\\", "globo.gif", "Img_wizard_globo_gif", FilePathDefinition.Img_wizard_globo_gif);

        public static readonly FilePath Img_wizard_Close_gif = new FilePath(40, "img\\wizard\\", "Close.gif", "Img_wizard_Close_gif", FilePathDefinition.Img_wizard_Close_gif);

        public static readonly FilePath Img_wizard_Open_gif = new FilePath(41, "img\\wizard\\", "Open.gif", "Img_wizard_Open_gif", FilePathDefinition.Img_wizard_Open_gif);

        /// <summary>
        /// Ids 42 to 44 extend the LocationFrame folder first used by ids 25 to 27. Id 75 adds one
        /// more entry there at the end.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_LocationFrame_BarNext_gif = new FilePath(42, "img\\WorkPortal\\LocationFrame\\", "BarNext.gif", "Img_WorkPortal_LocationFrame_BarNext_gif", FilePathDefinition.Img_WorkPortal_LocationFrame_BarNext_gif);

        public static readonly FilePath Img_WorkPortal_LocationFrame_BarPrev_gif = new FilePath(43, "img\\WorkPortal\\LocationFrame\\", "BarPrev.gif", "Img_WorkPortal_LocationFrame_BarPrev_gif", FilePathDefinition.Img_WorkPortal_LocationFrame_BarPrev_gif);

        public static readonly FilePath Img_WorkPortal_LocationFrame_BarRefresh_gif = new FilePath(44, "img\\WorkPortal\\LocationFrame\\", "BarRefresh.gif", "Img_WorkPortal_LocationFrame_BarRefresh_gif", FilePathDefinition.Img_WorkPortal_LocationFrame_BarRefresh_gif);

        /// <summary>
        /// Id 45. Its folder, file name and key string repeat those of Id 16, and only its Id and
        /// enum member differ. It is still added under its own key, so both entries stay reachable.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_WPMiddleButtonH__jpg = new FilePath(45, "img\\WorkPortal\\", "WPMiddleButtonH.jpg", "Img_WorkPortal_WPMiddleButtonH_jpg", FilePathDefinition.Img_WorkPortal_WPMiddleButtonH__jpg);

        /// <summary>
        /// Ids 46 and 47 are the only entries under img\WorkPortal\Frames\. Their file names differ
        /// only by a trailing digit.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_Frames_LeftTabBg_jpg = new FilePath(46, "img\\WorkPortal\\Frames\\", "LeftTabBg.jpg", "Img_WorkPortal_Frames_LeftTabBg_jpg", FilePathDefinition.Img_WorkPortal_Frames_LeftTabBg_jpg);

        public static readonly FilePath Img_WorkPortal_Frames_LeftTabBg1_jpg = new FilePath(47, "img\\WorkPortal\\Frames\\", "LeftTabBg1.jpg", "Img_WorkPortal_Frames_LeftTabBg1_jpg", FilePathDefinition.Img_WorkPortal_Frames_LeftTabBg1_jpg);

        public static readonly FilePath Img_WorkPortal_LocationFrame_TopBorder_jpg = new FilePath(48, "img\\WorkPortal\\LocationFrame\\", "TopBorder.jpg", "Img_WorkPortal_LocationFrame_TopBorder_jpg", FilePathDefinition.Img_WorkPortal_LocationFrame_TopBorder_jpg);

        /// <summary>
        /// Id 49 and several later entries use the WorkPortal folder itself, with no subfolder,
        /// like ids 14 to 17.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_PageBg_jpg = new FilePath(49, "img\\WorkPortal\\", "PageBg.jpg", "Img_WorkPortal_PageBg_jpg", FilePathDefinition.Img_WorkPortal_PageBg_jpg);

        public static readonly FilePath Img_WorkPortal_middleGroup_jpg = new FilePath(50, "img\\WorkPortal\\", "middleGroup.jpg", "Img_WorkPortal_middleGroup_jpg", FilePathDefinition.Img_WorkPortal_middleGroup_jpg);

        public static readonly FilePath Img_WorkPortal_ContextMenu_gradient_jpg = new FilePath(51, "img\\WorkPortal\\ContextMenu\\", "gradient.jpg", "Img_WorkPortal_ContextMenu_gradient_jpg", FilePathDefinition.Img_WorkPortal_ContextMenu_gradient_jpg);

        /// <summary>
        /// Id 52. Its field name has a single underscore but it takes the double-underscore enum
        /// member, the reverse of the field at Id 25. It shares the key string and LFBg.jpg with Id
        /// 25.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_LocationFrame_LFBg_jpg = new FilePath(52, "img\\WorkPortal\\LocationFrame\\", "LFBg.jpg", "Img_WorkPortal_LocationFrame_LFBg_jpg", FilePathDefinition.Img_WorkPortal_LocationFrame_LFBg__jpg);

        public static readonly FilePath Img_WorkPortal_LeftGroup_jpg = new FilePath(53, "img\\WorkPortal\\", "LeftGroup.jpg", "Img_WorkPortal_LeftGroup_jpg", FilePathDefinition.Img_WorkPortal_LeftGroup_jpg);

        public static readonly FilePath Img_WorkPortal_GroupBorder_jpg = new FilePath(54, "img\\WorkPortal\\", "GroupBorder.jpg", "Img_WorkPortal_GroupBorder_jpg", FilePathDefinition.Img_WorkPortal_GroupBorder_jpg);

        public static readonly FilePath Img_WorkPortal_RightGroupExp_jpg = new FilePath(55, "img\\WorkPortal\\", "RightGroupExp.jpg", "Img_WorkPortal_RightGroupExp_jpg", FilePathDefinition.Img_WorkPortal_RightGroupExp_jpg);

        public static readonly FilePath Img_WorkPortal_RightGroupExpOver_jpg = new FilePath(56, "img\\WorkPortal\\", "RightGroupExpOver.jpg", "Img_WorkPortal_RightGroupExpOver_jpg", FilePathDefinition.Img_WorkPortal_RightGroupExpOver_jpg);

        public static readonly FilePath Img_WorkPortal_RightGroup_jpg = new FilePath(57, "img\\WorkPortal\\", "RightGroup.jpg", "Img_WorkPortal_RightGroup_jpg", FilePathDefinition.Img_WorkPortal_RightGroup_jpg);

        public static readonly FilePath Img_WorkPortal_RightGroupOver_jpg = new FilePath(58, "img\\WorkPortal\\", "RightGroupOver.jpg", "Img_WorkPortal_RightGroupOver_jpg", FilePathDefinition.Img_WorkPortal_RightGroupOver_jpg);

        /// <summary>
        /// Ids 59 to 62 come in pairs that differ only in a left/right or a/b suffix of the file
        /// name.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_middle_toggle_left_gif = new FilePath(59, "img\\WorkPortal\\", "middle_toggle_left.gif", "Img_WorkPortal_middle_toggle_left_gif", FilePathDefinition.Img_WorkPortal_middle_toggle_left_gif);

        public static readonly FilePath Img_WorkPortal_middle_toggle_right_gif = new FilePath(60, "img\\WorkPortal\\", "middle_toggle_right.gif", "Img_WorkPortal_middle_toggle_right_gif", FilePathDefinition.Img_WorkPortal_middle_toggle_right_gif);

        public static readonly FilePath Img_WorkPortal_fond_closer_a_gif = new FilePath(61, "img\\WorkPortal\\", "fond_closer_a.gif", "Img_WorkPortal_fond_closer_a_gif", FilePathDefinition.Img_WorkPortal_fond_closer_a_gif);

        public static readonly FilePath Img_WorkPortal_fond_closer_b_gif = new FilePath(62, "img\\WorkPortal\\", "fond_closer_b.gif", "Img_WorkPortal_fond_closer_b_gif", FilePathDefinition.Img_WorkPortal_fond_closer_b_gif);

        /// <summary>
        /// Ids 63 and 64 share the file name overTree.gif but differ in folder, Tree versus
        /// ContextMenu. Their full relative paths, and therefore their Ids, are distinct.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_Tree_overTree_gif = new FilePath(63, "img\\WorkPortal\\Tree\\", "overTree.gif", "Img_WorkPortal_Tree_overTree_gif", FilePathDefinition.Img_WorkPortal_Tree_overTree_gif);

        public static readonly FilePath Img_WorkPortal_ContextMenu_overTree_gif = new FilePath(64, "img\\WorkPortal\\ContextMenu\\", "overTree.gif", "Img_WorkPortal_ContextMenu_overTree_gif", FilePathDefinition.Img_WorkPortal_ContextMenu_overTree_gif);

        /// <summary>
        /// Ids 65 to 74 all sit in img\graphicanalysis\. Matching on these file names is
        /// case-sensitive in C#, so marc_Inf_der.gif and marc_inf_cent.gif differ in case as
        /// written.
        /// </summary>
        public static readonly FilePath Img_graphicanalysis_widgets_gif = new FilePath(65, "img\\graphicanalysis\\", "widgets.gif", "Img_graphicanalysis_widgets_gif", FilePathDefinition.Img_graphicanalysis_widgets_gif);

        public static readonly FilePath Img_graphicanalysis_marc_der_cent_gif = new FilePath(66, "img\\graphicanalysis\\", "marc_der_cent.gif", "Img_graphicanalysis_marc_der_cent_gif", FilePathDefinition.Img_graphicanalysis_marc_der_cent_gif);

        public static readonly FilePath Img_graphicanalysis_marc_inf_cent_gif = new FilePath(67, "img\\graphicanalysis\\", "marc_inf_cent.gif", "Img_graphicanalysis_marc_inf_cent_gif", FilePathDefinition.Img_graphicanalysis_marc_inf_cent_gif);

        public static readonly FilePath Img_graphicanalysis_marc_Inf_der_gif = new FilePath(68, "img\\graphicanalysis\\", "marc_Inf_der.gif", "Img_graphicanalysis_marc_Inf_der_gif", FilePathDefinition.Img_graphicanalysis_marc_Inf_der_gif);

        public static readonly FilePath Img_graphicanalysis_marc_Inf_izq_gif = new FilePath(69, "img\\graphicanalysis\\", "marc_Inf_izq.gif", "Img_graphicanalysis_marc_Inf_izq_gif", FilePathDefinition.Img_graphicanalysis_marc_Inf_izq_gif);

        public static readonly FilePath Img_graphicanalysis_marc_left_Cent_gif = new FilePath(70, "img\\graphicanalysis\\", "marc_left_Cent.gif", "Img_graphicanalysis_marc_left_Cent_gif", FilePathDefinition.Img_graphicanalysis_marc_left_Cent_gif);

        public static readonly FilePath Img_graphicanalysis_marc_sup_cent_gif = new FilePath(71, "img\\graphicanalysis\\", "marc_sup_cent.gif", "Img_graphicanalysis_marc_sup_cent_gif", FilePathDefinition.Img_graphicanalysis_marc_sup_cent_gif);

        public static readonly FilePath Img_graphicanalysis_marc_Sup_der_gif = new FilePath(72, "img\\graphicanalysis\\", "marc_Sup_der.gif", "Img_graphicanalysis_marc_Sup_der_gif", FilePathDefinition.Img_graphicanalysis_marc_Sup_der_gif);

        public static readonly FilePath Img_graphicanalysis_marc_Sup_izq_gif = new FilePath(73, "img\\graphicanalysis\\", "marc_Sup_izq.gif", "Img_graphicanalysis_marc_Sup_izq_gif", FilePathDefinition.Img_graphicanalysis_marc_Sup_izq_gif);

        public static readonly FilePath Img_graphicanalysis_topwidgets_gif = new FilePath(74, "img\\graphicanalysis\\", "topwidgets.gif", "Img_graphicanalysis_topwidgets_gif", FilePathDefinition.Img_graphicanalysis_topwidgets_gif);

        /// <summary>
        /// Id 75, the highest Id and the last declared entry. It is also the last Add in Constants,
        /// so a new entry would take the next free Id after this.
        /// </summary>
        public static readonly FilePath Img_WorkPortal_LocationFrame_BarList_gif = new FilePath(75, "img\\WorkPortal\\LocationFrame\\", "BarList.gif", "Img_WorkPortal_LocationFrame_BarList_gif", FilePathDefinition.Img_WorkPortal_LocationFrame_BarList_gif);

        /// <summary>
        /// Private, so the 75 static fields are the only instances of this class in the program.
        /// The arguments are stored as given, without checks. The parameter named FilePath hides
        /// the class name inside this body, which is why each assignment goes through this.
        /// </summary>
        private FilePath(int idFilePath, string FilePath, string FileName, string fullPath, FilePathDefinition type)
        {
            this._id = idFilePath;
            this._FilePath = FilePath;
            this._FileName = FileName;
            this._fullPath = fullPath;
            this._type = type;
        }

        /// <summary>
        /// Read-only key mapped to the non-null column idFilePath. It has the same value as the key
        /// under which Constants stores this entry.
        /// </summary>
        [PrireNor.PL.PersistenceEngine.Attributes.Column("idFilePath", CanBeNull = false)]
        public int Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Returns the folder part, which may be an empty string for root files. The property is
        /// spelled Filepath so that it does not clash with the class name FilePath, while the
        /// column it maps to is still named FilePath.
        /// </summary>
        [PrireNor.PL.PersistenceEngine.Attributes.Column("FilePath", CanBeNull = false)]
        public string Filepath
        {
            get
            {
                return _FilePath;
            }
        }

        /// <summary>
        /// Maps to a non-null column. Its value is never empty among the declared entries, unlike
        /// Filepath.
        /// </summary>
        [PrireNor.PL.PersistenceEngine.Attributes.Column("FileName", CanBeNull = false)]
        public string FileName
        {
            get
            {
                return _FileName;
            }
        }

        /// <summary>
        /// Returns the key string, not a joined path, and it is shared by ids 16 and 45 and by ids
        /// 25 and 52. Unlike the other three mapped properties, its column attribute does not set
        /// CanBeNull to false.
        /// </summary>
        [PrireNor.PL.PersistenceEngine.Attributes.Column("fullPath")]
        public string FullPath
        {
            get
            {
                return _fullPath;
            }
        }

        /// <summary>
        /// Exposes the paired enum member. Unlike the other four properties it carries no Column
        /// attribute, so no persistence column is named for it in this class.
        /// </summary>
        public FilePathDefinition Type
        {
            get
            {
                return _type;
            }
        }
    }
}
