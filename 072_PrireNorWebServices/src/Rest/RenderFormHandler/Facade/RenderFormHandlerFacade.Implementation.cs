/*
 * Keeps a per-user store of offline forms up to date and serves it back to clients as numbered
 * change sets. UpdateFormsOffline walks every user with offline forms under a process-wide lock
 * and renders each offline-enabled process form. It hashes the markup, stores new render data when
 * the hash changes, and records form, grant-access and remove-access change sets. OfflineForms
 * answers a client holding change set N with the user's next change set and, depending on its
 * type, the decoded form markup or the affected process. Markup is stored as a small binary record
 * written by RenderCache and read back by ConvertByteToString.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using PrireNor.Configuration;
using PrireNor.Globalization;
using PrireNor.Organization;
using PrireNor.Render.JQuery.Controllers;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.View;
using PrireNor.Resources;
using PrireNor.UI.AJAX;
using PrireNor.WFES;
using PrireNor.Web.Services.Rest.ProcessesHandler.Facade;
using PrireNor.Web.Services.Rest.RenderFormHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using Prirenor.BusinessEntities.Forms;
using Prirenor.BusinessEntities.Organization;
using Prirenor.DataServices;
using Prirenor.DataServices.Processes;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Security.Cryptography;

namespace PrireNor.Web.Services.Rest.RenderFormHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class RenderFormHandlerFacade : IRenderFormHandlerFacade
    {
        /// <summary>
        /// Static, so every instance shares it and UpdateFormsOffline runs one call at a time
        /// within the process.
        /// </summary>
        private static Object thisLock = new Object();
        private readonly ProcessesDataFacade _processDataFacade;
        private readonly IProcessesHandlerFacade _processHandlerFacade;
        private readonly IAuthenticationService _authentication;
        private readonly PrireNor.Web.Services.Rest.UserHandler.Facade.IUserHandlerFacade _userHandlerFacade;

        /// <summary>
        /// The process data facade comes from the custom data context rather than injection; it is
        /// used to find start tasks and active workflows.
        /// </summary>
        public RenderFormHandlerFacade(IProcessesHandlerFacade processHandlerFacade, PrireNor.Web.Services.Rest.UserHandler.Facade.IUserHandlerFacade userHandlerFacade, IAuthenticationService authentication)
        {
            _processHandlerFacade = processHandlerFacade;
            _userHandlerFacade = userHandlerFacade;
            _authentication = authentication;
            _processDataFacade = DataContext.GetCustomDataContext().Processes;
        }

        /// <summary>
        /// idChangeSet is the last change set the client holds, and the answer describes the user's
        /// next one after it.
        /// </summary>
        public ChangeSetVO OfflineForms(HttpContext httpContext, int idChangeSet)
        {
            var credential = _authentication.GetCurrentCredential(httpContext) as CCredential;
            var offlineChangeSetRequested = BAFormFacade.GetNextUserChangeSet(idChangeSet, credential.UserId);
            var changeSetVO = new ChangeSetVO();
            if (offlineChangeSetRequested != null)
            {
                changeSetVO.ChangeSet = offlineChangeSetRequested.ChangeSet;
                changeSetVO.ChangeSetType = offlineChangeSetRequested.ChangeSetType;

                //Is type updated
                if (offlineChangeSetRequested.ChangeSetType == ChangeSetType.form)
                {
                    // Form change sets carry the rendered markup, decoded from the stored binary
                    // record back to text.
                    var render = BAFormFacade.GetBAOfflineChangeSetByIdChangeSet(
                        offlineChangeSetRequested.ChangeSet, credential.UserId);
                    changeSetVO.OfflineForm = ConvertByteToString(render.Data);
                    changeSetVO.IdWorkFlow = render.IdWorkFlow.Value;
                    changeSetVO.IdWFClass = render.IdWFClass;
                }
                //Is type grant access or deprecated access
                else if (offlineChangeSetRequested.ChangeSetType == ChangeSetType.grantAccess
                    || offlineChangeSetRequested.ChangeSetType == ChangeSetType.removeAccess)
                {
                    // Access change sets are resolved through the access row linked to the change
                    // set, which gives the workflow and class ids and the process path.
                    var offAccess = BAFormFacade.GetBAOfflineAccessByChangeSet(offlineChangeSetRequested.IdBAOfflineChangeSet);
                    changeSetVO.IdWorkFlow = offAccess.IdWorkFlow.Value;
                    changeSetVO.IdWFClass = offAccess.IdWFClass;
                    changeSetVO.ProcessPath = CApplicationUtils.GetElementPath(changeSetVO.IdWFClass, true);
                    //Is granting access, retrieve process information only in this case
                    if (offlineChangeSetRequested.ChangeSetType == ChangeSetType.grantAccess)
                    {
                        // Only a grant includes the process display name; a removal sends the path
                        // alone.
                        var process = CProcessDefinitionManager.getProcessDefinition(credential, changeSetVO.IdWFClass);
                        changeSetVO.Process = process.DisplayName;
                    }
                }
            }
            else
            {
                // When there is nothing newer, the requested number is echoed back with no other
                // fields set, which tells the client it is current.
                changeSetVO.ChangeSet = idChangeSet;
            }
            return changeSetVO;
        }

        /// <summary>
        /// Update a current render
        /// </summary>
        /// <param name="httpContext"></param>
        public void UpdateFormsOffline(HttpContext httpContext)
        {
            //Get users collection
            List<UserVO> usersCollection = _userHandlerFacade.GetUsersWithOfflineForms();

            CLanguageManager languageManager = new CLanguageManager();
            CUserManager userManager = new CUserManager();
            //Dictionary for detect a form that has change run on multiple user
            var renderCreated = new Dictionary<Tuple<int?, int>, BARenderData>();

            //Get each offline form in the collections users
            lock (thisLock)
            {
                // renderCreated is shared by all users in this call. Where stored render data
                // already exists, a process is rendered only once per language and reused for
                // later users.
                foreach (UserVO user in usersCollection)
                {
                    CCredential credential = _authentication.LoadCredential(user.Domain, user.UserName) as CCredential;
                    //Get process tree 
                    Dictionary<ProcessesHandler.Model.ValueObject.ApplicationInfoVO, List<ProcessesHandler.Model.ValueObject.CategoryInfo>> treeDictionary =
                    _processHandlerFacade.OfflineProcessTree(httpContext, true);

                    // renderCached is replaced below by the stored render data for the user's
                    // language; the list collects the class ids of every process in the tree
                    // flagged as having an offline form.
                    Dictionary<int, BARenderData> renderCached = new Dictionary<int, BARenderData>();
                    List<int> processIdList = new List<int>();

                    //Get ID Category with Form
                    foreach (KeyValuePair<ProcessesHandler.Model.ValueObject.ApplicationInfoVO, List<ProcessesHandler.Model.ValueObject.CategoryInfo>> app in treeDictionary)
                    {
                        List<ProcessesHandler.Model.ValueObject.CategoryInfo> categoryObject = app.Value;
                        List<int> idWfClass = CategoryObject(categoryObject);
                        processIdList.AddRange(idWfClass);
                    }

                    // The language id stays null when the culture name is empty or the language is
                    // missing or disabled, and null is then the language key for every render
                    // lookup.
                    var currentCulture = credential.CurrentUiCulture;
                    CLanguage language = null;
                    int? idLanguage = null;
                    if (!string.IsNullOrEmpty(currentCulture.Name))
                    {
                        language = languageManager.GetLanguage(currentCulture.Name);
                    }
                    if (language != null && language.Enabled)
                    {
                        idLanguage = language.IdLanguage;
                    }

                    // Maps each workflow class the user already holds offline to the render data
                    // last sent to that user.
                    var currentOfflineUserData = BAFormFacade.GetBAOfflineChangeSet(idLanguage, user.IdUser);

                    //Cache data that actual exist
                    renderCached = BAFormFacade.GetBARenderData(idLanguage);

                    if (processIdList.Count > 0)
                    {
                        var nowOffline = DateTime.Now;
                        //Generate metadata for each form
                        for (int i = 0; i < processIdList.Count; i++)
                        {
                            BARenderData renderData = null;
                            // When render data for this class and language is already stored, it
                            // is compared with a fresh render by hash. An equal hash leaves the
                            // store unchanged.
                            if (renderCached != null &&
                                renderCached.TryGetValue(processIdList[i], out var barDataCached))
                            {
                                var itemkv =
                                    new Tuple<int?, int>(idLanguage, processIdList[i]);
                                if (!renderCreated.ContainsKey(itemkv))
                                {
                                    renderData = RenderNewForms(httpContext, currentCulture, processIdList[i]);
                                    renderCreated.Add(itemkv, renderData);
                                }
                                else
                                {
                                    renderCreated.TryGetValue(new Tuple<int?, int>(idLanguage, processIdList[i]), out renderData);
                                }
                                // For example, if the stored Crc is hash A and the new markup
                                // hashes to B, B's record is saved with the language set, swapped
                                // into renderCached, and A's record is saved again with Active
                                // false.
                                if (!barDataCached.Crc.Equals(renderData.Crc))
                                {
                                    renderData.IdLanguage = idLanguage;
                                    BAFormFacade.CreateOrUpdateBARenderData(renderData);
                                    renderCached.Remove(barDataCached.IdWFClass);
                                    renderCached.Add(barDataCached.IdWFClass, renderData);
                                    barDataCached.Active = false;
                                    BAFormFacade.CreateOrUpdateBARenderData(barDataCached);
                                }
                            }
                            else
                            {
                                //Cache version not exist lets create a new one
                                //Get metadata for new form
                                renderData = RenderNewForms(httpContext, currentCulture, processIdList[i]);
                                // No stored render exists for this class and language, so the
                                // fresh render is saved and added to renderCached, where the
                                // access branch below finds it.
                                renderData.IdLanguage = idLanguage;
                                //Cache new render form
                                BAFormFacade.CreateOrUpdateBARenderData(renderData);
                                renderCached.Add(renderData.IdWFClass, renderData);
                            }

                            // A form change set with the user's next number is prepared for every
                            // process, but it is saved only in the two branches below.
                            var userChangeSet = ConvertRenderCacheOffline(renderData, user.IdUser);

                            // If the user already holds this class, a new form change set is
                            // recorded only when the user's hash differs from the current render;
                            // the previous change set is deactivated and the new one is linked to
                            // the render data.
                            if (currentOfflineUserData != null &&
                                currentOfflineUserData.TryGetValue(processIdList[i], out var newestData))
                            {
                                var lastOffline =
                                    BAFormFacade.GetBAOfflineChangeSetByRenderData(newestData.IdBaRenderData, user.IdUser);
                                if (!newestData.Crc.Equals(renderData.Crc))
                                {
                                    lastOffline.Active = false;
                                    BAFormFacade.CreateOrUpdateBAOfflineChangeSet(lastOffline);
                                    userChangeSet.IdUser = user.IdUser;
                                    userChangeSet.Active = true;
                                    BAFormFacade.CreateOrUpdateBAOfflineChangeSet(userChangeSet);
                                    CreateBAOffRender(userChangeSet, renderData);
                                }
                            }
                            else if (renderCached != null &&
                                     renderCached.TryGetValue(processIdList[i], out var barDataCachedOld))
                            {
                                //Granting access for new values
                                var access = BAFormFacade.GetBAOfflineAccess(barDataCachedOld.IdWorkFlow.Value,
                                    barDataCachedOld.IdWFClass, user.IdUser);

                                //If there was an access for it, check its change set
                                if (access != null)
                                {
                                    //If the previous one was a deprecated one, deactivate it
                                    var offChangeSet =
                                        BAFormFacade.GetBAOfflineChangeSetById(access.IdBaOfflineChangeSet);

                                    // For a class new to this user, a leftover removal is cleared
                                    // first: an existing access whose change set was a
                                    // remove-access one is deactivated together with that change
                                    // set.
                                    if (offChangeSet != null && offChangeSet.ChangeSetType == ChangeSetType.removeAccess)
                                    {
                                        access.Active = false;
                                        BAFormFacade.CreateOrUpdateBAAccess(access);
                                        offChangeSet.Active = false;
                                        BAFormFacade.CreateOrUpdateBAOfflineChangeSet(offChangeSet);
                                    }
                                }

                                //New information means new access pass, granting access as new
                                userChangeSet.IdUser = credential.iUserId;
                                // The form change set and its render link are saved before the
                                // grant change set, whose number is requested only after that
                                // save; the grant is then recorded as an active access row.
                                userChangeSet.Active = true;
                                BAFormFacade.CreateOrUpdateBAOfflineChangeSet(userChangeSet);
                                CreateBAOffRender(userChangeSet, barDataCachedOld);
                                var grantAccessChangeSet = new BAOfflineChangeSet()
                                {
                                    IdUser = userChangeSet.IdUser,
                                    Active = true,
                                    ChangeSetType = ChangeSetType.grantAccess,
                                    ChangeSet = BAFormFacade.GetNextChangeSetUser(userChangeSet.IdUser.Value)
                                };
                                BAFormFacade.CreateOrUpdateBAOfflineChangeSet(grantAccessChangeSet);
                                GrantAccess(grantAccessChangeSet, barDataCachedOld);
                            }
                        }
                    }
                    //Only check if a form is not present for not active it
                    foreach (KeyValuePair<int, BARenderData> dataCach in currentOfflineUserData ?? Enumerable.Empty<KeyValuePair<int, BARenderData>>())
                    {
                        // Classes still offered to the user are skipped, and each class that
                        // vanished from the tree is revoked.
                        if (processIdList.Contains(dataCach.Value.IdWFClass)) continue;
                        //A new access was pass, deprecate access for this user
                        var lastOffline =
                            BAFormFacade.GetBAOfflineChangeSetByRenderData(dataCach.Value.IdBaRenderData, credential.iUserId);

                        //Only create a new change sent if the last one is different from the Deprecated one
                        //User knows that this is offline, if grant and desapear
                        //dont send unnecessary trace
                        if (lastOffline.ChangeSetType == ChangeSetType.removeAccess) continue;
                        // A class already revoked is skipped above, so repeated updates record no
                        // second removal. Otherwise the last change set is deactivated and a
                        // remove-access change set with the user's next number is created.
                        lastOffline.Active = false;
                        BAFormFacade.CreateOrUpdateBAOfflineChangeSet(lastOffline);
                        var deprecatedOffline = new BAOfflineChangeSet()
                        {
                            ChangeSetType = ChangeSetType.removeAccess,
                            IdUser = lastOffline.IdUser,
                            Active = true,
                            ChangeSet = BAFormFacade.GetNextChangeSetUser(lastOffline.IdUser.Value)
                        };

                        BAFormFacade.CreateOrUpdateBAOfflineChangeSet(deprecatedOffline);
                        //Update acces
                        var accessOffline =
                            BAFormFacade.GetBAOfflineAccess(dataCach.Value.IdWorkFlow.Value, dataCach.Value.IdWFClass, credential.iUserId);
                        // The existing access row and the change set it points to are both
                        // deactivated before a new access row is written for the removal, so
                        // OfflineForms can resolve the removal through
                        // GetBAOfflineAccessByChangeSet.
                        accessOffline.Active = false;
                        BAFormFacade.CreateOrUpdateBAAccess(accessOffline);

                        //Also update the changeSet
                        var baOfflineChangeSet =
                            BAFormFacade.GetBAOfflineChangeSetById(accessOffline.IdBaOfflineChangeSet);
                        baOfflineChangeSet.Active = false;
                        BAFormFacade.CreateOrUpdateBAOfflineChangeSet(baOfflineChangeSet);

                        //Deprecate access
                        GrantAccess(deprecatedOffline, dataCach.Value);
                    }
                }
            }
        }
        /// <summary>
        /// Wraps rendered markup in an active record stamped with the current time, the start
        /// task's form id, the class and the culture's language id. The binary layout written here
        /// is what ConvertByteToString reads back, so the two must change together.
        /// </summary>
        private BARenderData RenderCache(CultureInfo cultureInfo, Guid idForm, string form, int idWFClass)
        {
            var data = new BARenderData
            {
                IdForm = idForm,
                FrmTimestamp = DateTime.Now,
                IdWFClass = idWFClass,
                IdLanguage = GetIdLanguage(cultureInfo),
                Active = true
            };

            // The writer leaves the stream open and is disposed, which flushes it, before ToArray
            // copies the bytes out.
            MemoryStream memoryByteStream = new MemoryStream();
            using (var writer = new BinaryWriter(memoryByteStream, Encoding.UTF8, true))
            {
                //Stream header record
                writer.Write((byte)0);
                // The header is one byte plus four Int32 values, 1 + 4 × 4 = 17 bytes, which is
                // exactly what ConvertByteToString skips.
                writer.Write(1);
                writer.Write(-1);
                writer.Write(1);
                writer.Write(0);
                //String record
                writer.Write((byte)6);
                writer.Write(1);
                // BinaryWriter.Write(string) prefixes the UTF-8 bytes with their length as a 7-bit
                // encoded integer, which BinaryReader.ReadString expects.
                writer.Write(form);
                //End record
                writer.Write((byte)11);
            }

            byte[] formBinary = memoryByteStream.ToArray();
            data.Data = formBinary;
            // The hash is taken over the markup text, not the wrapped bytes, and every change
            // check in UpdateFormsOffline compares it.
            data.Crc = GetSHA256Hash(form);
            return data;
        }

        /// <summary>
        /// Renders the process start form into a fake context built from the current request and
        /// wraps the output with RenderCache. The credential is the one from the current request,
        /// whichever user UpdateFormsOffline is processing, and the culture only decides the
        /// language id stored on the record.
        /// </summary>
        private BARenderData RenderNewForms(HttpContext httpContext, CultureInfo cultureInfo, int idWFClass)
        {
            //Create a new context
            var context = ViewUtil.CreateFakeHttpContext(httpContext);

            var credential = _authentication.GetCurrentCredential(httpContext) as CCredential;

            //Add Render Process
            RenderProcess(credential, idWFClass, context);

            //Cache last form process
            var result = context.Response.Output.ToString();
            // A null output yields null. Otherwise the form id comes from the start task of the
            // active workflow, and that workflow's id is stored on the record.
            if (result != null)
            {
                //Get form Start task
                var task = _processDataFacade.GetStartTaskFromActiveWorkflow(idWFClass);

                var workFlow = _processDataFacade.GetActiveWorkflowFromWorkflowClass(idWFClass);
                var render = RenderCache(cultureInfo, task.IdForm.Value, result, idWFClass);
                render.IdWorkFlow = workFlow.Id;
                return render;
            }

            return null;
        }

        /// <summary>
        /// Drives the controller for LOADFORMOFFLINE as if a request had sent h_action,
        /// h_contexttype=metadata and h_idprocess, so the form ends up in the context's response
        /// output. It returns false without rendering when the controller produces no models, and
        /// RenderNewForms ignores the return value.
        /// </summary>
        private bool RenderProcess(CCredential credential, int idProcess, HttpContext context)
        {
            // The action name is parsed into the Actions enum ignoring case, and Enum.Parse throws
            // if no such member exists.
            var parsedAction = (Actions)Enum.Parse(typeof(Actions), "LOADFORMOFFLINE", true);
            var controller = ControllerFactory.GetController(credential, parsedAction);
            //Creamos el initcontext
            var initContext = new PrireNorRenderContext(context, credential);

            //Create request params
            var requestParams = new NameValueCollection();
            _ = DataContext.GetCustomDataContext().Processes;

            requestParams.Add("h_action", "LOADFORMOFFLINE");
            requestParams.Add("h_contexttype", "metadata");
            requestParams.Add("h_idprocess", idProcess.ToString());


            initContext.RequestParams = requestParams;

            var models = controller.ProcessRequest(initContext);
            if (models == null)
            {
                return false;
            }

            controller.RenderResult(initContext, models);
            return true;
        }

        /// <summary>
        /// Links a change set to the render data it delivers; callers pass the change set to
        /// CreateOrUpdateBAOfflineChangeSet before calling this.
        /// </summary>
        private void CreateBAOffRender(BAOfflineChangeSet userChangeSt, BARenderData changeSetData)
        {
            //Create register in offlineChangeSet            
            BAOffRender offRender = new BAOffRender
            {
                IdBaOfflineChangeSet = userChangeSt.IdBAOfflineChangeSet,
                IdBaRenderData = changeSetData.IdBaRenderData
            };
            BAFormFacade.CreateOrUpdateBAOffRender(offRender);
        }

        /// <summary>
        /// Writes an active access row for the class and workflow of the given render data, tied to
        /// a change set. It is used for grant and remove change sets alike, and the change set type
        /// carries the meaning.
        /// </summary>
        private void GrantAccess(BAOfflineChangeSet grantAccessChangeSet, BARenderData changeSetData)
        {
            var grantAccess = new BAOffAccess()
            {
                IdBaOfflineChangeSet = grantAccessChangeSet.IdBAOfflineChangeSet,
                IdWFClass = changeSetData.IdWFClass,
                IdWorkFlow = changeSetData.IdWorkFlow,
                Timestamp = DateTime.Now,
                Active = true
            };
            BAFormFacade.CreateOrUpdateBAAccess(grantAccess);
        }
        /// <summary>
        /// Walks the category tree depth first and collects the IdCategory of every entry flagged
        /// HasOfflineForm, nested entries before their parent. Null entries are skipped and
        /// duplicates are kept; for example, a formless category whose children 5 and 7 have forms
        /// gives [5, 7].
        /// </summary>
        private List<int> CategoryObject(List<ProcessesHandler.Model.ValueObject.CategoryInfo> catInfo)
        {
            //Detect if a category has all its workflows with form
            List<int> workflowIdsWithForm = new List<int>();
            foreach (var it in catInfo)
            {
                if (it != null)
                {
                    //Is a category
                    if (it.CategoryInfoList != null)
                    {
                        workflowIdsWithForm.AddRange(CategoryObject(it.CategoryInfoList));
                    }
                    if (it.HasOfflineForm)
                    {
                        workflowIdsWithForm.Add(it.IdCategory);
                    }
                }
            }
            return workflowIdsWithForm;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the text through ChecksumUtils, so equal markup gives equal
        /// Crc values.
        /// </summary>
        private static string GetSHA256Hash(string input)
        {
            return ChecksumUtils.SHA256Sum(Encoding.UTF8.GetBytes(input), null);
        }

        /// <summary>
        /// Reverses RenderCache: skips the 17-byte header, the string record type byte and the
        /// Int32 object id, then reads the length-prefixed UTF-8 string.
        /// </summary>
        private string ConvertByteToString(Byte[] data)
        {
            MemoryStream stream = new MemoryStream();
            stream.Write(data, 0, data.Length);
            stream.Seek(0, SeekOrigin.Begin);
            using (var reader = new BinaryReader(stream, Encoding.UTF8))
            {
                //Skip stream header record, string record type and object id
                reader.ReadBytes(17);
                reader.ReadByte();
                reader.ReadInt32();
                var result = reader.ReadString();
                return result;
            }
        }

        /// <summary>
        /// Builds an unsaved form change set with the user's next change set number. Callers set
        /// the user and the Active flag and save it only when the user needs it.
        /// </summary>
        private BAOfflineChangeSet ConvertRenderCacheOffline(BARenderData data, int userId)
        {
            var changeSet = new BAOfflineChangeSet()
            {
                ChangeSet = BAFormFacade.GetNextChangeSetUser(userId),
                ChangeSetType = ChangeSetType.form
            };

            return changeSet;
        }


        /// <summary>
        /// Returns null when no language matches the culture name or the language is disabled, the
        /// same enabled check UpdateFormsOffline applies inline.
        /// </summary>
        private int? GetIdLanguage(CultureInfo currentCulture)
        {
            int? idLanguage = null;

            var languageManager = new CLanguageManager();
            var currentLanguage = languageManager.GetLanguage(currentCulture.Name);

            //Make sure language exists and is enabled
            if (currentLanguage != null && currentLanguage.Enabled)
            {
                idLanguage = currentLanguage.IdLanguage;
            }
            return idLanguage;
        }
    }
}
