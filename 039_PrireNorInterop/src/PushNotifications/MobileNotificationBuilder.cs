/*
 * Builds MobileNotification objects for case assignment, favorite case progress and case folder
 * activity. Each is addressed to one tag and carries a string dictionary of template properties.
 * The assignment and favorite builders always add title, body, case, work item, user and project
 * keys. The case folder builder adds title and body only for known resource types. The tags list
 * is left null, so the hub connector sends to the single tag.
 */
using System;
using System.Collections.Generic;

using PrireNor.Authentication.Service;
using PrireNor.Defs.AppDomains.Interfaces;

using Prirenor.BusinessEntities.CaseResources;
using Prirenor.Injection;

using Newtonsoft.Json;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Interop.PushNotifications
{
    public class MobileNotificationBuilder
    {
        public static MobileNotification BuildAssignationNotification(string radNumber, string activityName, string idWorkItem, string userGuid, string tag, string projectGuid)
        {
            var mobileNotification = new MobileNotification()
            {
                tag = tag
            };

            var property = new Dictionary<string, string>();
            var resourceCatalog = ServiceLocator
                                      .GlobalLazyComponentForLegacyCode<IResourceCatalog>
                                      .Service;
            var authService = ServiceLocator
                                      .GlobalLazyComponentForLegacyCode<IAuthenticationService>
                                      .Service;
            // The title resource is looked up under the CaseAllocationMessage key for the UI
            // culture on the current user's credential.
            var currentUiCulture = authService.LoadCredential().CurrentUiCulture;
            var title = resourceCatalog.GetResource("CaseAllocationMessage", currentUiCulture, "New case assigned");

            property.Add("title", title);
            // Joins activity and case number with a hyphen; for example, activity Review and case
            // 42 give "Review-42".
            property.Add("body", $"{activityName}-{radNumber}");
            property.Add("userGUID", userGuid);
            property.Add("IDCase", radNumber);
            property.Add("IDWorkItem", idWorkItem);
            property.Add("projectGUID", projectGuid);
            mobileNotification.templatePorperties = property;
            return mobileNotification;
        }

        public static MobileNotification BuildFavoriteNotification(string radNumber, string idWorkItem, string userGuid, string tag, string projectGuid)
        {
            var mobileNotification = new MobileNotification()
            {
                tag = tag
            };

            var property = new Dictionary<string, string>();
            property.Add("title", $"Your favorite case: {radNumber}");
            property.Add("body", $"Has moved forward");
            property.Add("IDCase", radNumber);
            property.Add("IDWorkItem", idWorkItem);
            property.Add("userGUID", userGuid);
            property.Add("projectGUID", projectGuid);


            mobileNotification.templatePorperties = property;
            return mobileNotification;
        }


        public static MobileNotification BuildCaseFolderNotification(string radNumber, string tag, BACaseResource caseResource, string userName, string userGuid, string projectGuid)
        {
            var notification = new MobileNotification();
            notification.tag = tag;

            // The content is parsed as JSON before the switch for every resource type, even types
            // whose branch never reads it.
            dynamic contentResult = JsonConvert.DeserializeObject(caseResource.Content);


            var property = new Dictionary<string, string>();

            switch (caseResource.Type)
            {
                // Type 2 is a reply: the body uses the content's text, and the folder id is the
                // parent resource's.
                case 2:
                    property.Add("title", $"Discussion topic: {radNumber}");
                    property.Add("body", $"@{userName}: " + contentResult.text);
                    property.Add("caseFolderType", "discussion");
                    property.Add("IDCaseFolder", caseResource.IdParent.ToString());
                    break;
                // Type 1 starts a topic: the body uses the content's name, and the folder id is
                // this resource's own GUID.
                case 1:
                    property.Add("title", $"Discussion topic: {radNumber}");
                    property.Add("body", $"@{userName} created a new discussion topic: " + contentResult.name);
                    property.Add("caseFolderType", "discussion");
                    property.Add("IDCaseFolder", caseResource.Guid.ToString());
                    break;
                // Type 3 adds no folder id. Any other type adds only the three keys below, with no
                // title or body.
                case 3:
                    property.Add("title", $"Discussion topic: {radNumber}");
                    property.Add("body", $"@{userName} attached a file");
                    property.Add("caseFolderType", "file");
                    break;
                default:
                    break;
            }

            // These keys are added for every type after the switch; Dictionary.Add would throw if
            // a branch had already used one of them.
            property.Add("projectGUID", projectGuid);
            property.Add("IDCase", radNumber);
            property.Add("userGUID", userGuid);

            notification.templatePorperties = property;
            return notification;
        }
    }
}
