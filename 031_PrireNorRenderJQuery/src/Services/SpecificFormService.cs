/*
 * Chooses which child form to show in place of a parent form for a device, by matching the
 * device's hardware code and type against form metadata tags. It also answers offline-support,
 * ForceOffline and history-log action-count questions. GetFormIdByType and GetOffLineFormIdByType
 * key a global cache by parent form and device. On a miss they call GetSpecificFormId or
 * GetSpecificOfflineFormId, which map hardware codes to device ids from all Device metadata, look
 * for a form tagged with that device id and type, then fall back to a default form for the type.
 * When nothing matches, the parent form id comes back.
 */
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.PAL.historylog;
using PrireNor.Render.JQuery.Facade;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Resources;
using PrireNor.WFES.Query.Facade;
using PrireNor.Web.Interfaces.Forms;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Settings;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;
using System;
using MetadataType = Prirenor.Catalog.Objects;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Render.JQuery.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class SpecificFormService : ISpecificFormService
    {
        public const string DEVICE_TYPE_PROPERTY = "DeviceType";
        public const string DEVICE_ID_PROPERTY = "DeviceId";
        public const string JSON_ISDEFAULT = "isDefault";
        private IMetadataManager _metadataManager;
        private ICacheManager _cacheService;
        private ISettingsValueService _SettingsValueService;

        public SpecificFormService(IMetadataManager metadataManager, ICacheManager cacheService, ISettingsValueService SettingsValueService)
        {
            _metadataManager = metadataManager;
            _cacheService = cacheService;
            _SettingsValueService = SettingsValueService;
        }

        /// <summary>
        /// With no hardware code, parentFormId is returned and the cache is not touched. Otherwise
        /// the key is the device type, or the code itself when no type is given, then an underscore
        /// and the code: type "2" with code "AB" gives "2_AB", and no type gives "AB_AB". Without a
        /// device type every query in GetSpecificFormId is skipped, so such a key always holds
        /// parentFormId.
        /// </summary>
        public Guid GetFormIdByType(Guid parentFormId, LanguageExt.Option<string> deviceType, LanguageExt.Option<string> hardwareCode, bool IsStartForm)
        {
            Guid result = parentFormId;
            hardwareCode.IfSome(hc =>
            {
                string hash = $"{deviceType.IfNone(hc)}_{hc}";
                result = CCacheManager.GlobalCache.AddOrGetData($"SpecificForm_{parentFormId.ToString().ToUpper()}", hash, () =>
                {
                    return
                      GetSpecificFormId(parentFormId, deviceType, hc, IsStartForm);
                }
            );
            });
            return result;
        }

        public Guid GetOffLineFormIdByType(Guid parentFormId, LanguageExt.Option<string> deviceType, LanguageExt.Option<string> hardwareCode, bool IsStartForm, out bool hasFoundForm)
        {
            Guid result = parentFormId;
            hasFoundForm = false;
            hardwareCode.IfSome(hc =>
            {
                string hash = $"{deviceType.IfNone(hc)}_{hc}";
                // This uses its own "SpecificOfflineForm_" cache region, apart from the one that
                // GetFormIdByType fills.
                result = CCacheManager.GlobalCache.AddOrGetData($"SpecificOfflineForm_{parentFormId.ToString().ToUpper()}", hash, () =>
                {
                    return GetSpecificOfflineFormId(parentFormId, deviceType, hc, IsStartForm);
                });
            });
            // Set here rather than inside the lambda because C# lambdas cannot use out parameters.
            // It is true only when a form other than the parent was picked, so a missing hardware
            // code or a lookup that finds nothing leaves it false.
            if (parentFormId != result)
            {
                hasFoundForm = true;
            }

            return result;
        }

        public bool HasOfflineForm(Guid idForm, bool isStartForm)
        {
            // An empty id answers false without a query or a cache entry.
            if (Guid.Empty.Equals(idForm))
            {
                return false;
            }

            // The key joins the id and the flag, as in "<guid>-True". A null from the cache counts
            // as a miss, and both true and false answers are stored, so each form is queried once
            // per flag while its entry stays cached.
            string hash = string.Format("{0}-{1}", idForm.ToString(), isStartForm);
            bool? result = _cacheService.GetData<bool?>("HasOfflineForm", hash);
            if (result.HasValue)
                return result.Value;
            result = CheckIfHasOfflineForm(idForm, isStartForm);
            _cacheService.Add("HasOfflineForm", hash, result);
            return result.Value;
        }

        public bool GetForceOffline(bool isOffline)
        {
            bool forceOffline = _SettingsValueService.GetSettingValue<bool>("ForceOffline", false);
            // ForceOffline only counts when isOffline is true. With isOffline false the result is
            // false whatever the setting holds; with true it is the setting, read with false as
            // its default.
            forceOffline = isOffline ? forceOffline : false;
            return forceOffline;
        }

        public int GetActionsCountFromWorkItemHistoryLog(PrireNor.Defs.ICredential credential, List<ResultColumnMetadata> columns, List<object> row)
        {
            int index = 0;
            var positions = new Dictionary<string, int>();
            // Maps each column's FieldName to its position, which is taken as the position of that
            // value in row. A repeated name keeps its last position.
            columns.ForEach(c => positions[c.FieldName] = index++);
            Func<string, int> getPos = p => positions.ContainsKey(p) ? positions[p] : -1;
            // Both columns must be present: a missing name gives -1, and row[-1] throws
            // ArgumentOutOfRangeException.
            int idcaseIdx = getPos("idcase"), idworkitemIdx = getPos("idworkitem");
            var wfeFacade = WFEFacade.GetInstance();
            CCredential wfeCredential = new CCredential(credential.UserName, credential.UserName, credential.Domain);
            // The case id resolves to its process, which, together with the work item id, loads
            // the work item whose scope holds the history log. Exceptions reach the caller, unlike
            // in the overload below.
            int idProcess = GetProcessId(wfeFacade, wfeCredential, Convert.ToInt32(row[idcaseIdx]));
            var scopeable = wfeFacade.GetWorkItem(wfeCredential, idProcess, Convert.ToInt64(row[idworkitemIdx])).Scope;
            return HistoryLogManager.getCurrentLogHistory(scopeable.Id, scopeable.ScopeType).getActions().Count;
        }
        public int? GetActionsCountFromWorkItemHistoryLog(PrireNor.Defs.ICredential credential, int idProcess, int idworkitem)
        {
            var wfeFacade = WFEFacade.GetInstance();
            // Any failure, from loading the work item to reading the log, yields null instead of
            // an exception.
            try
            {
                CCredential wfeCredential = new CCredential(credential.UserName, credential.UserName, credential.Domain);
                var scopeable = wfeFacade.GetWorkItem(wfeCredential, idProcess, idworkitem).Scope;
                return HistoryLogManager.getCurrentLogHistory(scopeable.Id, scopeable.ScopeType).getActions().Count;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Traced for hardware code "AB" mapped to device D and type "2": first a child of
        /// parentFormId tagged DeviceId = 'D' AND DeviceType = '2'; if none, the one tagged
        /// isDefault = 'true' AND DeviceType = '2'; if still none, parentFormId. An unmapped code
        /// skips the first query.
        /// </summary>
        private Guid GetSpecificFormId(Guid parentFormId, LanguageExt.Option<string> deviceType, string hc, bool IsStartForm)
        {
            Guid result = parentFormId;

            var mapDevOpt = BuildMappingDevice();

            // CreateSpecificFormsMap always returns a dictionary, so this Option is always Some
            // and its body runs on every call.
            mapDevOpt.IfSome(mapDev =>
            {
                if (mapDev.TryGetValue(hc, out Guid deviceId))
                {
                    Guid? foundForm = null;

                    deviceType.IfSome(di => foundForm = GetFormByDeviceId(parentFormId, deviceId, di, IsStartForm));

                    if (foundForm != null)
                    {
                        result = foundForm.Value;
                    }
                }

                // Either value means the device query gave no usable form, so the default for the
                // device type is tried next.
                if (result == Guid.Empty || result == parentFormId)
                {
                    deviceType.IfSome(di => result = GetDefaultSpecificForm(di, parentFormId, IsStartForm));
                }
            });

            // An empty result is replaced by parentFormId, so an empty id comes back only when the
            // parent itself was empty.
            if (result != Guid.Empty)
            {
                return result;
            }

            return parentFormId;
        }

        /// <summary>
        /// Offline counterpart of GetSpecificFormId. The device query always uses the Form type
        /// whatever isStartForm is, and the default comes from GetDefaultOfflineForm, which has a
        /// further fallback.
        /// </summary>
        private Guid GetSpecificOfflineFormId(Guid parentFormId, LanguageExt.Option<string> deviceType, string hc, bool isStartForm)
        {
            Guid result = parentFormId;

            BuildMappingDevice().IfSome(mapDev =>
            {
                if (mapDev.TryGetValue(hc, out Guid deviceId))
                {
                    Guid? foundForm = null;

                    deviceType.IfSome(di => foundForm = GetOfflineFormByDeviceId(parentFormId, deviceId, di));

                    if (foundForm != null)
                    {
                        result = foundForm.Value;
                    }
                }

                if (result == Guid.Empty || result == parentFormId)
                {
                    deviceType.IfSome(di => result = GetDefaultOfflineForm(di, parentFormId, isStartForm));
                }
            });

            if (result != Guid.Empty)
            {
                return result;
            }

            return parentFormId;
        }

        private Guid GetDefaultOfflineForm(string deviceType, Guid parentFormId, bool IsStartForm)
        {
            Guid result = parentFormId;

            string json = "{\"select\":[{\"type\": \"Form\", \"where\": {\"parentId\":[" + parentFormId + "],\"tags\": \"" +
                    "isDefault = 'true' AND DeviceType = '" + deviceType + "'\"}}]}";

            Form frm = _metadataManager.GetByQuery<Form>(json).FirstOrDefault();
            if (frm != null)
            {
                result = frm.Id.Value;
            }
            else
            {
                // With no default for the requested type, the first child tagged DeviceType = '4'
                // is taken whatever type was asked for. If that also finds nothing, parentFormId
                // stays.
                string jsonByDevice = "{\"select\":[{\"type\": \"Form\", \"where\": {\"parentId\":[" + parentFormId + "],\"tags\": \"" +
                    "DeviceType = '4' \"}}]}";

                Form frmByDevice = _metadataManager.GetByQuery<Form>(jsonByDevice).FirstOrDefault();
                if (frmByDevice != null)
                {
                    result = frmByDevice.Id.Value;
                }
            }

            return result;
        }

        private Guid GetDefaultSpecificForm(string deviceType, Guid parentFormId, bool IsStartForm)
        {
            Guid result = parentFormId;

            // IsStartForm picks StartForm or Form as the metadata type queried. The tag filter is
            // the same in both, and the match is read as a Form.
            string json = IsStartForm ?
                "{\"select\":[{\"type\": \"" + MetadataType.StartForm + "\", \"where\": {\"parentId\":[" + parentFormId + "],\"tags\": \"" +
                    "isDefault = 'true' AND DeviceType = '" + deviceType + "'\"}}]}" :
                "{\"select\":[{\"type\": \"" + MetadataType.Form + "\", \"where\": {\"parentId\":[" + parentFormId + "],\"tags\": \"" +
                    "isDefault = 'true' AND DeviceType = '" + deviceType + "'\"}}]}";

            Form def = _metadataManager.GetByQuery<Form>(json).FirstOrDefault();
            if (def != null)
            {
                result = def.Id.Value;
            }

            return result;
        }

        private Guid? GetFormByDeviceId(Guid parentFormId, Guid deviceID, string deviceType, bool IsStartForm)
        {
            // Stays null when nothing matches, rather than becoming parentFormId, so the caller
            // can tell a missing device form from a real one.
            Guid? result = null;

            string json = IsStartForm ?
                "{\"select\":[{\"type\": \"" + MetadataType.StartForm + "\", \"where\": {\"parentId\":[" + parentFormId + "],\"tags\": \"" +
                "DeviceId = '" + deviceID + "' AND DeviceType = '" + deviceType + "' \"}}]}" :
                "{\"select\":[{\"type\": \"" + MetadataType.Form + "\", \"where\": {\"parentId\":[" + parentFormId + "],\"tags\": \"" +
                "DeviceId = '" + deviceID + "'  AND DeviceType = '" + deviceType + "' \"}}]}";

            Form result2 = _metadataManager.GetByQuery<Form>(json).FirstOrDefault();
            if (result2 != null)
            {
                result = result2.Id.Value;
            }

            return result;
        }

        private Guid? GetOfflineFormByDeviceId(Guid parentFormId, Guid deviceID, string deviceType)
        {
            Guid? result = null;

            string json = "{\"select\":[{\"type\": \"" + MetadataType.Form + "\", \"where\": {\"parentId\":[" + parentFormId + "],\"tags\": \"" +
                   "DeviceId = '" + deviceID + "'  AND DeviceType = '" + deviceType + "' \"}}]}";

            Form result2 = _metadataManager.GetByQuery<Form>(json).FirstOrDefault();
            if (result2 != null)
            {
                result = result2.Id.Value;
            }

            return result;
        }

        private LanguageExt.Option<Dictionary<string, Guid>> BuildMappingDevice()
        {
            // Rebuilt from every Device in metadata on each call; nothing here keeps the map
            // between calls.
            return CreateSpecificFormsMap(GetDevices());
        }

        private List<Device> GetDevices()
        {
            return _metadataManager.GetAll<Device>();
        }

        private Dictionary<string, Guid> CreateSpecificFormsMap(List<Device> devices)
        {
            var specificFormsMap = new Dictionary<string, Guid>();
            devices.ForEach(dev =>
            {
                foreach (string hc in dev.HardwareCode)
                {
                    // The first device to list a hardware code keeps it: devices A with codes X
                    // and Y, then B with Y, give X→A and Y→A. A device with no codes adds nothing.
                    if (!specificFormsMap.ContainsKey(hc))
                    {
                        specificFormsMap.Add(hc, dev.Id.Value);
                    }
                }
            });

            return specificFormsMap;
        }

        private bool CheckIfHasOfflineForm(Guid idForm, bool isStartForm)
        {
            bool result = false;

            // In the interpolated part each doubled brace yields a single one, so the text closes
            // like the plain queries. The form with this id matches only if it carries
            // SupportOffline = 'true'.
            string json = isStartForm ?
                "{\"select\":[{\"type\": \"" + MetadataType.StartForm + "\", \"where\": {\"id\":[" + idForm + "],\"tags\": \"" +
                    $"{TagsValue.SupportOffline} = 'true' \"}}}}]}}" :
                "{\"select\":[{\"type\": \"" + MetadataType.Form + "\", \"where\": {\"id\":[" + idForm + "],\"tags\": \"" +
                    $"{TagsValue.SupportOffline} = 'true' \"}}}}]}}";

            if (_metadataManager.GetByQuery<Form>(json).FirstOrDefault() != null)
            {
                result = true;
            }

            return result;
        }
        /// <summary>
        /// Resolves a case id to its process id through the given facade.
        /// </summary>
        public int GetProcessId(IWFEFacade wfeFacade, CCredential credential, int caseId)
        {
            return wfeFacade.GetProcess(credential, caseId).Id;
        }
    }
}
