/*
 * Describes a regular-expression validation and its error message as JSON: the expression string
 * plus a message object. The message nests i18n data with a URI, a default text and a set of
 * per-language texts. Langs carries fixed texts, one per language key, which are emitted whenever
 * a Langs instance is serialized.
 */
using Newtonsoft.Json;
namespace Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS
{
    public class MDBASRegularexpression
    {
        [JsonProperty("expression")]
        public string expression { get; set; }
        [JsonProperty("message")]
        public Message message { get; set; }
    }
    /// <summary>
    /// Every field is private yet marked with JsonProperty, so Newtonsoft.Json writes all thirteen
    /// entries. Nothing in this type lets a caller change them.
    /// </summary>
    public class Langs
    {
        [JsonProperty("cs-cz")]
        private string cs_cz = "Hodnota obsahuje neplatné znaky";
        [JsonProperty("de")]
        private string de = "Der Wert enthält ungültige Zeichen";
        [JsonProperty("es-es")]
        private string es_es = "El valor tiene caracteres inválidos";
        [JsonProperty("es")]
        private string es = "El valor tiene caracteres inválidos";
        [JsonProperty("fr")]
        private string fr = "La valeur a des caractères invalides";
        [JsonProperty("it")]
        private string it = "Il valore contiene caratteri non validi";
        [JsonProperty("ja")]
        private string ja = "使用禁止の文字を使っています";
        [JsonProperty("nl")]
        private string nl = "De waarde bevat ongeldige tekens";
        [JsonProperty("pl")]
        private string pl = "Wartość zawiera nieprawidłowe znaki";
        [JsonProperty("pt-br")]
        private string pt_br = "O valor contém caracteres inválidos";
        [JsonProperty("pt")]
        private string pt = "O valor contém caracteres inválidos";
        [JsonProperty("ru")]
        private string ru = "Значение содержит некорректные символы";
        [JsonProperty("zh")]
        private string zh = "输入之包含五号字符";
    }
    public class I18N
    {
        [JsonProperty("uri")]
        public string Uri { get; set; }
        /// <summary>
        /// Fallback text under the "default" key, sitting beside the per-language entries of
        /// Languages.
        /// </summary>
        [JsonProperty("default")]
        public string Default { get; set; }
        [JsonProperty("languages")]
        public Langs Languages { get; set; }
    }
    public class Message
    {
        [JsonProperty("i18n")]
        public I18N I18N { get; set; }
    }
}
