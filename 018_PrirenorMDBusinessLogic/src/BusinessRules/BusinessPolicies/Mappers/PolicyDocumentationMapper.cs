/*
 * Converts policy documentation between the metadata entity and its value object. Identity and
 * parent are read and written through the MetadataObjectAdapter view of the entity. On the way
 * out, the file bytes are wrapped in a MemoryStream. On the way in, the stream becomes a byte
 * array again, the entity is flagged to deploy with its parent, and its catalog name is built from
 * a fixed prefix plus the documentation Guid. The attribute registers the class as the
 * lifetime-scoped default implementation of IPolicyDocumentationMapper.
 */
using System;
using System.IO;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.BusinessRules.Policies;
using PolicyDocumentation = Prirenor.Metadata.BusinessRules.Policies.PolicyDocumentation;

namespace Prirenor.MD.BusinessLogic.BusinessRules.BusinessPolicies.Mappers
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class PolicyDocumentationMapper : IPolicyDocumentationMapper
    {
        /// <summary>
        /// GetPolicyDocumentationBE prepends this prefix to the documentation Guid to form the
        /// catalog name. For example, "PolicyDocumentation" followed by the Guid's default
        /// hyphenated text.
        /// </summary>
        public const string PolicyDocNamePrefix = "PolicyDocumentation";

        public PolicyDocumentationVO GetPolicyDocumentationVO(PolicyDocumentation policyDocumentationBE)
        {
            MemoryStream attachment = null;
            try
            {
                // A missing or zero-length file leaves attachment null, so the value object
                // receives no stream rather than an empty one.
                if (policyDocumentationBE.File != null && policyDocumentationBE.File.File.Length != 0)
                    attachment = new MemoryStream(policyDocumentationBE.File.File);

                // Id.Value throws InvalidOperationException when the entity has no Id. The parent
                // Guid is copied separately, after construction.
                var policyDocumentationVO = new PolicyDocumentationVO(((Interfaces.MetadataManager.MetadataObjectAdapter)policyDocumentationBE).Id.Value, policyDocumentationBE.FileName, attachment, policyDocumentationBE.Rtf);
                policyDocumentationVO.GuidParent = ((Interfaces.MetadataManager.MetadataObjectAdapter)policyDocumentationBE).ParentId;
                return policyDocumentationVO;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public PolicyDocumentation GetPolicyDocumentationBE(PolicyDocumentationVO policyDocumentationVO)
        {
            var policyDocumentationBE = new PolicyDocumentation();

            ((Interfaces.MetadataManager.MetadataObjectAdapter)policyDocumentationBE).ParentId = policyDocumentationVO.GuidParent;
            ((Interfaces.MetadataManager.MetadataObjectAdapter)policyDocumentationBE).Id = policyDocumentationVO.Guid;
            ((Interfaces.MetadataManager.MetadataObjectAdapter)policyDocumentationBE).DeployOnParent = true;
            // A null attachment becomes an empty array, so File is always assigned.
            // MemoryStream.ToArray copies the whole buffer whatever the stream's current position.
            byte[] attachmentFile = policyDocumentationVO.AttachmentFile == null ? new byte[0] : policyDocumentationVO.AttachmentFile.ToArray();
            policyDocumentationBE.File = new Metadata.CatalogFile { File = attachmentFile };
            // Trailing NUL characters are stripped from the RTF text before storing it. Characters
            // elsewhere are kept.
            policyDocumentationBE.Rtf = policyDocumentationVO.RtfDocumentation.TrimEnd('\0');
            policyDocumentationBE.FileName = policyDocumentationVO.FileName;
            ((Interfaces.MetadataManager.MetadataObjectAdapter)policyDocumentationBE).CatalogName = PolicyDocNamePrefix + policyDocumentationVO.Guid;
            return policyDocumentationBE;
        }
    }
}
