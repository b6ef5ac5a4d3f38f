using System;
using System.Collections.Generic;
using Prirenor.Catalog.Entities;
using Prirenor.MD.Catalog;
using Prirenor.RulesAnalysis.Cache;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Parses, validates and resolves expression paths against the stored model.
    /// </summary>
    public interface IGlobalXPathParser
    {
        /// <summary>
        /// Permite identificar la actualización de un solución o la instalación de una funcionalidad.
        /// </summary>
        bool IsUpgrading { set; }

        /// <summary>
        /// Serializa un Xpath y Loadsolos los datos necesarios con el objetivo de generar el rastro del recorrido del Xpath de manera eficiente.
        /// </summary>
        /// <param name="referer">Id del objeto que contiene el Xpath o null si el xpath es absoluto</param>
        /// <param name="xpath">Xpath a analizar</param>
        /// <param name="context">Indica el objeto para lanzar el contexto</param>
        /// <param name="result">Resultado obtenido por la validación del Xpath. En caso que sea exitosa será null, en caso contrario tendrá el error generado</param>
        /// <returns>Lista de XPathPointer, null si no es valido el xpath (no es valido el xpath si result NO es null)</returns>
        List<XPathPointer> Serialize(Guid referer, string xpath, XpathContext context, out string result);
        /// <summary>
        /// This overload differs from the one above only in the context type, XPathContext versus
        /// XpathContext, so the argument type decides which one is called.
        /// </summary>
        List<XPathPointer> Serialize(Guid referer, string xpath, XPathContext context, out string result);

        /// <summary>
        /// Serializa un Filter y Loadsolos los datos necesarios con el objetivo de generar el rastro del recorrido del Filter de manera eficiente.
        /// </summary>
        /// <param name="referer">Id del objeto que contiene el Filter o null si el Filter es absoluto</param>
        /// <param name="filter">Filter a analizar</param>
        /// <param name="context">Indica el objeto para lanzar el contexto</param>
        /// <param name="result">Resultado obtenido por la validación del Filter. En caso que sea exitosa será null, en caso contrario tendrá el error generado</param>
        /// <returns>Lista de XPathPointer, null si no es valido el Filter (no es valido el Filter si result NO es null)</returns>
        List<XPathPointer> SerializeFilter(Guid referer, string filter, XpathContext context, out string result);

        /// <summary>
        /// Deserializa el xpath con formato #Type#FormatIndex#ReferenceId a un xpath en texto plano
        /// </summary>
        /// <param name="xpathPointerFormat">xpath en formato #Type#FormatIndex#ReferenceId</param>
        /// <returns>xpath en texto plano, convierte el id a guid y el formato a mascara de formato</returns>
        string Deserialize(string xpathPointerFormat, List<Reference> references);

        /// <summary>
        /// Valida si es correcto el xpath
        /// </summary>
        /// <param name="referer">Id del objeto que contiene el Xpath o null si el xpath es absoluto</param>
        /// <param name="xpath">Xpath a analizar</param>
        /// <param name="referenceType">Id del tipo resultado del Xpath validado o null si no se obtibo (GUID_PROPERTY_NOT_EXISTS)</param>
        /// <param name="context">Indica el objeto para lanzar el contexto</param>
        /// <returns>True en caso que la validación haya sido exitosa, false en caso contrario</returns>
        bool ValidateXpath(Guid referer, string xpath, XpathContext context, out int? referenceType, XPathReferenceCache cache);

        /// <summary>
        /// Valida si es correcto el xpath
        /// </summary>
        /// <param name="context">Guid del objeto desde el cual se realiza la búsqueda del objeto</param>
        /// <param name="xpath">Xpath a analizar</param>
        /// <returns>True en caso que la validación haya sido exitosa, false en caso contrario</returns>
        bool ValidateXPath(Guid context, string xpath, XPathReferenceCache cache);

        /// <summary>
        /// Encuentra el id del último elemento de un xpath
        /// </summary>
        /// <param name="context">ID del elemento de contexto</param>
        /// <param name="xpath">xpath del elemento</param>
        /// <returns>Id del último elemento del xpath si existe, null en otro caso </returns>
        Guid? FindGuidOfLastXpathElement(Guid context, string xpath, XPathReferenceCache cache);

        /// <summary>
        /// Busca los elementos de un Xpath y crea la pila ubicada en el último elemento de éste.
        /// </summary>
        /// <param name="baseElementGuid">Guid del objeto desde el cual se realiza la búsqueda del xpath</param>
        /// <param name="expression">Xpath que será cargado en la pila</param>
        /// <param name="cache">Objeto de cache usado para guardar los elementos encontrados</param>
        /// <returns>Pila creada con el xpath y ubicada en el último elemento del xpath</returns>
        Stack<object> FindStackOfXpathElement(Guid baseElementGuid, string expression, XPathReferenceCache cache = null);
    }

}
