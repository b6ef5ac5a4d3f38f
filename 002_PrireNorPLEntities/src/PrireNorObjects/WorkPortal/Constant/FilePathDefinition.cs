/*
 * Enumerates resource files by member name, each with a fixed integer code. Codes are explicit and
 * run consecutively from 1 to 75 with no gaps or repeats, so a member's code does not depend on
 * its position in the list. No member has the value 0, so default(FilePathDefinition), or a cast
 * from 0, yields a value with no name.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Constant
{
    /// <summary>
    /// Every code from 1 to 75 is taken, so the next free code is 76.
    /// </summary>
    public enum FilePathDefinition
    {
        PrireNor_Render_resources_xml = 1,
        PrireNor_UI_resources_xml = 2,
        Css_WorkPortal_WPCustomStyles_css = 3,
        Img_img_barra_Logo_gif = 4,
        Img_wizard_merlin1_gif = 5,
        Img_wizard_merlin2_gif = 6,
        Img_wizard_merlin3_gif = 7,
        Img_wizard_merlin4_gif = 8,
        Img_wizard_merlin5_gif = 9,
        Img_wizard_merlin6_gif = 10,
        Js_WPSettings_js = 11,
        /// <summary>
        /// The two properties entries take codes 12 and 13, one per member; Enum.Parse on
        /// UI_es_properties returns 13.
        /// </summary>
        UI_en_properties = 12,
        UI_es_properties = 13,
        Img_WorkPortal_WPLeftButton_gif = 14,
        Img_WorkPortal_WPMiddleButton_jpg = 15,
        /// <summary>
        /// This member is distinct from Img_WorkPortal_WPMiddleButtonH__jpg (45), whose name
        /// differs only by a doubled underscore; the two are separate members with separate codes.
        /// </summary>
        Img_WorkPortal_WPMiddleButtonH_jpg = 16,
        Img_WorkPortal_WPRightButton_gif = 17,
        Img_WorkPortal_FrameHeader_FrameHeaderBg_jpg = 18,
        Img_WorkPortal_FrameHeader_FrameHeaderClose_jpg = 19,
        Img_WorkPortal_FrameHeader_FrameHeaderCloseHover_jpg = 20,
        Img_WorkPortal_FrameHeader_FrameHeaderLeft_jpg = 21,
        Img_WorkPortal_FrameHeader_FrameHeaderRefresh_jpg = 22,
        Img_WorkPortal_FrameHeader_FrameHeaderRefreshHover_jpg = 23,
        Img_WorkPortal_FrameHeader_FrameHeaderRight_jpg = 24,
        /// <summary>
        /// Img_WorkPortal_LocationFrame_LFBg__jpg (52) differs from this member only by a doubled
        /// underscore and carries its own code.
        /// </summary>
        Img_WorkPortal_LocationFrame_LFBg_jpg = 25,
        Img_WorkPortal_LocationFrame_LFRightImage_jpg = 26,
        Img_WorkPortal_LocationFrame_LFLeftImage_jpg = 27,
        Img_WorkPortal_Menu_PrireNorLogo_jpg = 28,
        Img_WorkPortal_Menu_icon_search_jpg = 29,
        Img_WorkPortal_Menu_right_search_jpg = 30,
        Img_WorkPortal_Menu_SearchBg_jpg = 31,
        Img_WorkPortal_Menu_WPMenuBg_jpg = 32,
        Img_WorkPortal_Menu_header_Left_jpg = 33,
        Img_WorkPortal_Menu_leftmenu_jpg = 34,
        Img_WorkPortal_Menu_rightmenu_jpg = 35,
        Img_WorkPortal_Menu_WPMenuBarBg_jpg = 36,
        Img_WorkPortal_StatusBar_dividerShort_jpg = 37,
        Img_WorkPortal_StatusBar_StatusBarBg_jpg = 38,
        Img_wizard_globo_gif = 39,
        Img_wizard_Close_gif = 40,
        Img_wizard_Open_gif = 41,
        Img_WorkPortal_LocationFrame_BarNext_gif = 42,
        Img_WorkPortal_LocationFrame_BarPrev_gif = 43,
        Img_WorkPortal_LocationFrame_BarRefresh_gif = 44,
        Img_WorkPortal_WPMiddleButtonH__jpg = 45,
        Img_WorkPortal_Frames_LeftTabBg_jpg = 46,
        Img_WorkPortal_Frames_LeftTabBg1_jpg = 47,
        Img_WorkPortal_LocationFrame_TopBorder_jpg = 48,
        Img_WorkPortal_PageBg_jpg = 49,
        Img_WorkPortal_middleGroup_jpg = 50,
        Img_WorkPortal_ContextMenu_gradient_jpg = 51,
        Img_WorkPortal_LocationFrame_LFBg__jpg = 52,
        Img_WorkPortal_LeftGroup_jpg = 53,
        Img_WorkPortal_GroupBorder_jpg = 54,
        Img_WorkPortal_RightGroupExp_jpg = 55,
        Img_WorkPortal_RightGroupExpOver_jpg = 56,
        Img_WorkPortal_RightGroup_jpg = 57,
        Img_WorkPortal_RightGroupOver_jpg = 58,
        Img_WorkPortal_middle_toggle_left_gif = 59,
        Img_WorkPortal_middle_toggle_right_gif = 60,
        Img_WorkPortal_fond_closer_a_gif = 61,
        Img_WorkPortal_fond_closer_b_gif = 62,
        /// <summary>
        /// This member (63) and Img_WorkPortal_ContextMenu_overTree_gif (64) share the final name
        /// part but have different codes.
        /// </summary>
        Img_WorkPortal_Tree_overTree_gif = 63,
        Img_WorkPortal_ContextMenu_overTree_gif = 64,
        Img_graphicanalysis_widgets_gif = 65,
        Img_graphicanalysis_marc_der_cent_gif = 66,
        Img_graphicanalysis_marc_inf_cent_gif = 67,
        Img_graphicanalysis_marc_Inf_der_gif = 68,
        Img_graphicanalysis_marc_Inf_izq_gif = 69,
        Img_graphicanalysis_marc_left_Cent_gif = 70,
        Img_graphicanalysis_marc_sup_cent_gif = 71,
        Img_graphicanalysis_marc_Sup_der_gif = 72,
        Img_graphicanalysis_marc_Sup_izq_gif = 73,
        Img_graphicanalysis_topwidgets_gif = 74,
        /// <summary>
        /// This is the highest code in the enum; casting any integer above 75 or below 1 to
        /// FilePathDefinition gives a value with no named member.
        /// </summary>
        Img_WorkPortal_LocationFrame_BarList_gif = 75
    }
}
