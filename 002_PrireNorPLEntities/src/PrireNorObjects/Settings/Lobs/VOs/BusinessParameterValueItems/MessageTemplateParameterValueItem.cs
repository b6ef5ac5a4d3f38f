/*
 * Holds the MessageTemplate chosen for a business parameter and renders it as id text for storage.
 */
using PrireNor.PL.Entities.PrireNorObjects.Templates;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Settings.Lobs.VOs.BusinessParameterValueItems
{
    public class MessageTemplateParameterValueItem : IBusinessParameterValueItem
    {
        private readonly MessageTemplate _messageTemplate;    

        public MessageTemplateParameterValueItem(MessageTemplate messageTemplate)
        {
            _messageTemplate = messageTemplate;
        }

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public MessageTemplate MessageTemplate
        {
            get
            {
                return _messageTemplate;
            }
        }

        /// <summary>
        /// Returns the template's Id as text, or null when there is no template. Deserialize maps
        /// null text back to no template, so an empty value round-trips as null rather than as the
        /// "-1" that forms use.
        /// </summary>
        public string Value
        {
            get
            {
                if (_messageTemplate != null)
                {
                    return _messageTemplate.Id.ToString();
                }

                return null;
            }
        }
    }
}
