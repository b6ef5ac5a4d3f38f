using System;
using System.Collections.Generic;
using Prirenor.Interfaces.Templates.Model;
using Prirenor.Metadata.Forms;

namespace PrireNor.BL.EntityTemplates
{
    /// <summary>
    /// Template manager API, the newer version of 077's Prirenor.Interfaces.Templates.ITemplates
    /// (its GetTemplate points here): the forms of an entity's templates (031) and the XPaths the
    /// templates read (072's entity template helper).
    /// </summary>
    public interface ITemplates
    {
        Form GetTemplate(Guid templateGuid);

        Form GetEntityTemplate(Guid entityGuid, bool isProcessData, int idUser, TemplateType templateType, bool showInProcesses);

        Form GetEntityDefaultTemplate(Guid entityGuid, bool isProcessData, int idUser, TemplateType templateType, bool showInProcesses);

        List<TemplateXPath> GetTemplateXPaths(Guid templateGuid);

        List<TemplateXPath> GetEntityDefaultTemplateXPaths(Guid entityGuid, bool isProcessData);

        ProcessEntityTemplateXPath GetProcessEntityTemplateXPaths(Guid entityGuid, bool isProcessData, int idUser, TemplateType templateType);

        ProcessEntityTemplateXPath GetProcessEntityOdataTemplateXPaths(Guid entityGuid, bool isOData);
    }
}
