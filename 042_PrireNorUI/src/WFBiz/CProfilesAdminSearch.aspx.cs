/*
 * Builds data tables of authorization profiles (positions, roles, skills, user groups or
 * organizations) for an admin search page. FilterProfilesForPermissionsUser turns a list of
 * profiles of one type into rows and keeps only those for which the current user's credential has
 * module visibility, granted outright or by ownership. LocalizeDataTableCatalog then passes such a
 * table through the resource catalog and renames its third column to "Name". Column names come
 * from the caller's property list at indexes 0, 1 and 3.
 */
namespace PrireNor.UI.WFBiz;

using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using PrireNor.Authorization;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.PALII;

using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Authorization;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.Metadata.Organization;
using Prirenor.UtilCommon.Scheduler.VOs;

using UserGroup = Prirenor.Metadata.Organization.UserGroup;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs.AppDomains.Interfaces;

public class CProfilesAdminSearch : CSite
{
    public CProfilesAdminSearch()
    {
    }

    /// <summary>
    /// Every element of arrProfiles must be of the class matching oObjectType, or the cast throws.
    /// alInfoProperty needs four entries, or two for Organization, which gets no fourth column.
    /// Example: a Role with GuidRole g and DisplayName "Admin" yields the row g, g, "Admin", g,
    /// which is kept only if permission is granted.
    /// </summary>
    public DataTable FilterProfilesForPermissionsUser(ArrayList arrProfiles, AuthorizationObjectType oObjectType, ArrayList alInfoProperty)
    {
        // Fill Data types into Datatable , data schema

        DataTable dt = new DataTable();
        dt.Columns.Add("Id");
        dt.Columns.Add(alInfoProperty[0].ToString());
        dt.Columns.Add(alInfoProperty[1].ToString());
        if (oObjectType != AuthorizationObjectType.Organization)
            dt.Columns.Add(alInfoProperty[3].ToString());

        // Row buffer reused for every profile: it is filled in column order and cleared after each
        // profile so that values from different rows never mix.
        ArrayList array = new ArrayList();

        // Id of the current profile, which is checked against permissions after the switch.
        Guid oGuidSource = Guid.Empty;

        // Fill data for Datatable
        for (int i = 0; i < arrProfiles.Count; i++)
        {
            switch (oObjectType)
            {
                case AuthorizationObjectType.Position:
                    // Positions keep their id as a string, so it is parsed here, and a value that
                    // is not in GUID format throws FormatException.
                    oGuidSource = new Guid(((CPosition)arrProfiles[i]).SGuid);
                    //Id,Name,DisplayName,Type(position,role,etc)
                    array.Add(((CPosition)arrProfiles[i]).SGuid);
                    array.Add(((CPosition)arrProfiles[i]).SGuid);
                    array.Add(((CPosition)arrProfiles[i]).DisplayName);
                    array.Add(((CPosition)arrProfiles[i]).SGuid); //sGuid is the position layer name
                    break;

                case AuthorizationObjectType.Role:
                    oGuidSource = ((CRole)arrProfiles[i]).GuidRole;
                    //Id,Name,DisplayName,Type(position,role,etc)
                    array.Add(((CRole)arrProfiles[i]).GuidRole);
                    array.Add(((CRole)arrProfiles[i]).GuidRole);
                    array.Add(((CRole)arrProfiles[i]).DisplayName);
                    array.Add(((CRole)arrProfiles[i]).GuidRole);
                    break;

                case AuthorizationObjectType.Skill:
                    oGuidSource = ((CSkill)arrProfiles[i]).GuidSkill;
                    //Id,Name,DisplayName,Type(position,role,etc)
                    array.Add(((CSkill)arrProfiles[i]).GuidSkill);
                    array.Add(((CSkill)arrProfiles[i]).GuidSkill);
                    array.Add(((CSkill)arrProfiles[i]).DisplayName);
                    array.Add(((CSkill)arrProfiles[i]).GuidSkill);
                    break;

                case AuthorizationObjectType.UserGroup:
                    var groupProfile = (UserGroup)arrProfiles[i];

                    oGuidSource = groupProfile.Id.Value;

                    // Id,Name,DisplayName,Type(position,role,etc)
                    array.Add(groupProfile.Id.Value);
                    array.Add(groupProfile.Id.Value);
                    array.Add(groupProfile.DisplayName);
                    array.Add(groupProfile.Id.Value);

                    break;

                case AuthorizationObjectType.Organization:
                    // Organization rows get three values, which matches the three columns built
                    // for this type.
                    oGuidSource = ((COrganizationVO)arrProfiles[i]).OrganitaionGuid;

                    array.Add(((COrganizationVO)arrProfiles[i]).OrganitaionGuid);
                    array.Add(((COrganizationVO)arrProfiles[i]).OrganitaionGuid);
                    array.Add(((COrganizationVO)arrProfiles[i]).Name);

                    break;
            }

            //Filter data insert options by permissions
            bool bIsAllowed = false;

            // Validate permission read
            var grantedPermissionStatus = oBLAuthorization.IsPermissionGranted(oObjectType, oGuidSource, AuthorizationPermissionType.ModuleVisibility, oUser.Credential);

            // A status of Allow or ByOwnership admits the row, and any other status drops it.
            bIsAllowed = (grantedPermissionStatus == AuthorizationJsonPermissionStatus.Allow);

            if (!bIsAllowed && grantedPermissionStatus == AuthorizationJsonPermissionStatus.ByOwnership)
                bIsAllowed = true;

            if (bIsAllowed)
            {
                // Insert data into Data Table
                dt.Rows.Add(array.ToArray());
            }
            array.Clear();
        }
        return dt;
    }

    public DataTable LocalizeDataTableCatalog(DataTable dtData, ArrayList alinfoProperty)
    {
        // Setting the identifier column
        var identifierKeys = new ArrayList();
        // In a table built by FilterProfilesForPermissionsUser, the column named by
        // alinfoProperty[1] is the third one, holding DisplayName, or Name for organizations.
        identifierKeys.Add(alinfoProperty[1].ToString());

        // Localization sees the original column names, and only afterwards is column index 2
        // renamed; the rename throws DuplicateNameException if another column is already called
        // "Name", and IndexOutOfRangeException if the table has fewer than three columns.
        dtData = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.LocalizeDataTable(dtData, alinfoProperty[3].ToString(), identifierKeys, "DisplayName", true);


        // dt name field, description
        dtData.Columns[2].ColumnName = "Name";

        return dtData;

    }
}
