using System;
using System.Xml.Serialization;
using Prirenor.Injection;
using PrireNor.EntityManager.Entity;
using PrireNor.EntityManager.Entities.I18N;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.EntityManager.PAL;
using PrireNor.Log.Attributes;
using PrireNor.Util;
using Prirenor.Configuration;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DataServices.QueryEngine;
using Prirenor.Trace;
using Castle.DynamicProxy.Generators;
using System.ComponentModel.DataAnnotations;
using Prirenor.Logging.LogManager;
using Prirenor.MD.BusinessLogic.Definitions;
using Prirenor.MD.Services.Contracts.DTO.EntityMD;
using Prirenor.MD.Services.Core;
using Prirenor.MD.Services.Core.Attributes;
using Prirenor.MD.Services.Core.Core;
using Prirenor.MD.Services.Core.ServiceClient;
using Prirenor.MD.Services.Core.Services.EntityMD;
using Prirenor.MD.Services.Core.ServicesDependencies;
using Prirenor.Resources;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components;
using Prirenor.MD.Services.Core.General;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Search;
using Prirenor.MD.Services.Core.DA.EntityMD;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Filters;
using Prirenor.MD.Services.Core.Exceptions.EntityMD;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Search.Results;
using LanguageExt;
using static LanguageExt.Prelude;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Request;
using Prirenor.MD.Services.Core.EF.MetadataLoaders.EntityEntityMDMetadataLoad;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Request.Instances;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Request.Instances.Parameters;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Request.Instances.Parameters.Projections;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Response.Instances;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Filters.Operators;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Response.Instances.Regular;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Request.Contracts.Instances;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Request.Instances.Metadata;
using Prirenor.MD.Services.Core.EF.MetadataLoaders.AttributeMDMetadataLoad;
using Prirenor.MD.Services.Core.EF.MetadataLoaders.SearchMDMetadataLoad;
using Prirenor.Cache;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Response.Instances.Regular.OutputParameters;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Request.Instances.Parameters.Projections.OperationsBetweenColumns;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Request.Instances.Parameters.Projections.Functions;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Components.Filters.Components;
using Prirenor.Resources.Entity.EntityService;
using Prirenor.Cache.Functions;
using Prirenor.MD.Services.Contracts.DTO.EntityMD.Exceptions;
using Prirenor.Logging.LogManager.Model;
using Prirenor.MD.Services.Core.EF.MetadataLoaders.Attributes.SpecializeAttributeLoaders;
using Prirenor.MD.Services.Contracts.Extensions;
using Prirenor.MD.Services.Contracts.DTO.Authentication.DTO;
using Prirenor.MD.Services.Client.ClientServices;
using Prirenor.MD.Services.Contracts.CrossCutting.FileUploadServices.ExternalEntityChange;
using Prirenor.MD.Services.Core.CrossCutting.FileUploadServices.ExternalEntityMD;
using Prirenor.MD.Services.Contracts.DTO.MDM.Statistic;
using PrireNor.EntityManager.EntityManager.Cache.Services;
using PrireNor.EntityManager.EntityManager.Cache.Services.Default.Facades;
using Prirenor.MD.Services.Contracts.DTO.DataDictionary;
using PrireNor.EntityManager.MdServices;
using PrireNor.EntityManager.MdServices.CloudConn;
using PrireNor.EntityManager.MdServices.CloudConn.CloudDataAccess;
using PrireNor.EntityManager.MdServices.CloudConn.CloudDataAccess.Triggers;
using PrireNor.EntityManager.MdServices.CloudConn.WebApiClient;
using Prirenor.Commons.Interfaces.Cloud.Model;

namespace PrireNor.EntityManager
{
    using Prirenor.BusinessEntities.Entities;
    using Prirenor.Configuration;
    using Prirenor.DA;
    using DataQuery;
    using Prirenor.DA.Defs;
    using Prirenor.EntityManager.DA;
    using Prirenor.EntityManager.DA.EntityDACache;


    /// <summary>
    /// Id, column source and data type of an attribute whose stored value is encrypted.
    /// </summary>
    internal struct EncryptedAttributeInfo
    {
        public int Id;
        public string Source;
        public EDataType Type;
    }
}
