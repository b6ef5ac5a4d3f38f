/*
 * Writes a response value that did not load as XML into the form scope at the current parameter's
 * InputXPath. The path first loses any .data or .fileName suffix. When it names a permanent
 * (non-temporal) scope item, a value aimed at an entity or action attribute is replaced by the
 * surrogate key of the single matching row, and the path is cut back to that entity. For file
 * attributes the value goes onto a FileUploadRecord cached in the model's FileXPaths, so later
 * .data and .fileName parameters for the same path fill the same record. Other targets are set
 * directly on the scope.
 */
using System;
using System.Linq;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;
using Prirenor.BusinessEntities.Systems;
using PrireNor.WFES.Interfaces.Model;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.PAL;
using PrireNor.PAL.Util;


namespace PrireNor.WFES.Interfaces.ServiceCommands
{
    class NonXmlPersistCommand : ICommand
    {
        #region Fields

        private WebServiceDataModel _model;
        private InterfaceUtils _utils;

        #endregion

        #region Constructor

        public NonXmlPersistCommand(WebServiceDataModel model)
        {
            _model = model;
            _utils = new InterfaceUtils(model);
        }

        #endregion

        #region Methods

        public void Execute()
        {
            CInterfaceInstanceParam param = _model.ActualParam;
            object result = _model.ActualResponseObject;
            // Nothing is written when the parameter has no InputXPath or the response is null.
            if (!Prirenor.DA.CDAUtil.IsEmptyDB(param.InputXPath) && result != null)
            {
                string xPath = param.InputXPath;
                string fileData = String.Empty;
                // Example: 'Client.Photo.data' becomes xPath 'Client.Photo' with fileData 'data';
                // a path without either suffix is left as it is, and fileData stays empty.
                GetXPathFileInfo(ref xPath, ref fileData);                
                // The definition is null when the scope does not know the path, and key resolution
                // is then skipped.
                var definition = GetItemDefinition(xPath);

                //Determinar si se trata de un Grid o del scope definitivo
                if (definition != null && !definition.isTemporalValue())
                {
                    // RetrieveValue may swap result for a surrogate key and shorten xPath to the
                    // parent entity's path.
                    xPath = RetrieveValue(_model.ContextEntity, xPath, ref result);
                }
                if (fileData != String.Empty)
                {                                                            
                    // IsFile and IsImage resolve the possibly shortened xPath against the context
                    // entity's metadata.
                    if (IsFile(xPath))
                    {
                        FileUploadRecord fileEntity;
                        //Se verifica si existe un Archivo para adicionar el dato 
                        if (_model.FileXPaths.Contains(xPath))
                        {
                            fileEntity = (FileUploadRecord)_model.FileXPaths[xPath];
                        }
                        else
                        {
                            fileEntity = (FileUploadRecord)_model.Scope.addRelation(xPath);
                        }
                        fileEntity.setXPath(fileData, result);

                        if (!_model.FileXPaths.Contains(xPath))
                        {
                            _model.FileXPaths.Add(xPath, fileEntity);
                        }
                    }
                    else if (IsImage(xPath))
                    {
                        // Images are set with the original InputXPath, suffix included, not with
                        // the stripped path.
                        _model.Scope.setXPath(param.InputXPath, result);
                    }
                    else
                    {
                        _model.Scope.setXPath(xPath, result);
                    }
                }
                else
                {
                    //set the value in the context. The dots are relative to the entity.
                    _model.Scope.setXPath(xPath, result);
                }
            }
        }

        /// <summary>
        /// True only when the path resolves to an attribute whose type is a file upload; an
        /// unresolved path gives false.
        /// </summary>
        private bool IsFile(string savePath)
        {
            EntityManager.CAttribute attribute;
            BACEntityManagerUtil.TryGetEMAttXPath(_model.ContextEntity, savePath, out attribute);
            return attribute != null && attribute.AttributeType.IsFileUpload;
        }

        /// <summary>
        /// Same lookup as IsFile, but true for attributes displayed as images.
        /// </summary>
        private bool IsImage(string savePath)
        {
            EntityManager.CAttribute attribute;
            BACEntityManagerUtil.TryGetEMAttXPath(_model.ContextEntity, savePath, out attribute);
            return attribute != null && attribute.DisplayType == RenderType.Image;
        }

        /// <summary>
        /// Returns null instead of failing when the scope raises AttributeNotFoundException for the
        /// path; any other exception propagates.
        /// </summary>
        private IScopeItemDefinition GetItemDefinition(string savePath)
        {
            IScopeItemDefinition definition = null;
            try
            {
                definition = _model.Scope.getItemDefinition(savePath);
            }
            catch (PrireNor.ContextManager.AttributeNotFoundException)
            {
            }
            return definition;
        }

        /// <summary>
        /// The path is converted to metadata form and its owning entity is found. If that entity is
        /// an Entity or an Action, the last path segment is the attribute to search by:
        /// responseValue becomes the Int64 surrogate key of the one matching row, and the returned
        /// path drops that segment. For any other entity type, path and value come back unchanged.
        /// </summary>
        private string RetrieveValue(EntityManager.CEntity ent, string xpath, ref object responseValue)
        {
            string fullXPath = xpath;

            xpath = BACEntityManagerUtil.convertXPathToMetadata(xpath);
            EntityManager.CEntity entity = BACEntityManagerUtil.GetEMEntityXPath(ent, xpath);

            //If the entity is an entity or action, then it will handle the responseValue 
            if (entity.Type == Prirenor.Interfaces.Entities.EntityType.Entity || entity.Type == Prirenor.Interfaces.Entities.EntityType.Action)
            {
                // Example: 'Client.Country.Code' returns 'Client.Country', and the attribute
                // searched is the last segment of the metadata form of the path.
                fullXPath = fullXPath.Substring(0, fullXPath.LastIndexOf("."));
                string attribute = xpath.Substring(xpath.LastIndexOf(".") + 1);

                EntityManager.CEntity[] list = entity.GetEntityList(attribute, responseValue, string.Empty, string.Empty);

                //If only one is encountered, it will get the key
                if (list.Length == 1)
                {
                    responseValue = Convert.ToInt64(list[0].SurrogateKeyValue);
                }
                else
                {
                    throw new ApplicationException(string.Format("Too many or no rows on parameter entity '{0}' with '{1}' value {2}", entity.Name, attribute, responseValue));
                }
            }
            return fullXPath;
        }

        ///<summary>Sets up the pure XPath (no .data or .fileName suffix)
        ///and the extention (if it is needed)</summary>
        ///<param name='XPath'>the full XPath</param>
        ///<param name='fileData'>the extention (write back the result) </param>
        private void GetXPathFileInfo(ref string XPath, ref string fileData)
        {
            if (XPath.EndsWith(".data"))
            {
                XPath = XPath.Substring(0, XPath.LastIndexOf(".data"));
                fileData = "data";
            }
            else if (XPath.EndsWith(".fileName"))
            {
                XPath = XPath.Substring(0, XPath.LastIndexOf(".fileName"));
                fileData = "fileName";
            }
        }

        #endregion        
    }
}
