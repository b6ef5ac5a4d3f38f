/*
 * Declares the builders that turn metadata attributes, facts and UserAttributes sets into form
 * Element objects. It also declares two setters that adjust an existing Element from an xpath.
 */
using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Services.Forms.AutoGenerate.Helpers;
using Attribute = Prirenor.MD.BusinessEntities.Entities.Attribute;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model
{
    /// <summary>
    /// Interface for Element Factory
    /// </summary>
    internal interface IElementFactory
    {
        /// <summary>
        /// filter defaults to an empty string and displayOrder to 0, so callers may pass only the
        /// attribute and entity guid.
        /// </summary>
        Element CreateElement(Attribute attribute, Guid guidEntity, string filter = "", int displayOrder = 0);

        Element CreateUserElement(Attribute attribute, Guid guidEntity, int displayOrder = 0);

        Element CreateTabBasicInformations(Attribute attribute, Guid guidEntity, int displayOrder = 0);

        /// <summary>
        /// Works from a Fact rather than an Attribute, and takes the grid as a string.
        /// </summary>
        Element CreateGridElement(Fact fact, Guid guidEntity, string grid);

        Element CreateColumnElement(Attribute attribute, Guid guidEntity);

        Element CreateContainer(string type, string name);

        Element CreatePositionsElement(Attribute attribute, Guid guidEntity, string filter);

        /// <summary>
        /// Returns a sequence built from a whole set of UserAttributes. localizeInts is optional
        /// here but must be passed to CreateUserPreferencesElement.
        /// </summary>
        IEnumerable<Element> CreateConfigurationElement(IEnumerable<UserAttributes> attributes, Guid guidEntity, string optionForm, List<Tuple<int, string>> localizeInts = null);

        IEnumerable<Element> CreateUserPreferencesElement(IEnumerable<UserAttributes> attributes, Guid guidEntity, List<Tuple<int, string>> localizeInts);

        /// <summary>
        /// Returns nothing. It acts on the Element passed in, chosen by xpath, as does
        /// SetFixedDefaultValue.
        /// </summary>
        void SetFixedRequiredValue(string xpath, Element element);

        void SetFixedDefaultValue(string xpath, Element element);
    }
}
