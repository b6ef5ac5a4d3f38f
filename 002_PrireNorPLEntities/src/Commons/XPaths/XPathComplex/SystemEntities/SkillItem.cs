using System;
using 
System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.SystemEntities
{
    /// <summary>
    /// Class that defines a Skill like the use of XPathComplex System Entities.
    /// </summary>
    /// <example>
    /// In the complex xpath: ro.rl.sk the third item is a SkillItem.
    /// <code>
    /// static void Main(string[] args) 
    /// {
    ///     XPathComplexVO xpathComplexVO = ConvertXPathComplex.FromStringToVO(context, "ro.rl.sk");
    ///     List{IComplexXPathItem} list = xpathComplexVO.Items;
    ///     IComplexXPathItem xpathItem = list[2];
    ///     Console.WriteLine(xpathItem.NodeType)   //NodeType.SystemEntityProperty
    ///     Console.WriteLine(xpathItem.Type)       //SEItemType.Skill
    ///     ISystemEntity seItem = xpathItem.SystemEntity;
    ///     Console.WriteLine(xpathItem.Id)
    /// }
    /// </code>
    /// </example>
    public class SkillItem : ISystemEntity
    {
        #region Fields

        /// <summary>
        /// Skill of type <see cref="Skill"/>
        /// </summary>
        private Skill _skill;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Skill associated to this class.
        /// </summary>
        /// <value>The <see cref="Skill"/> associated to the SkillItem.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Skill Skill
        {
            get
            {
                // Returns the wrapped Skill itself, so changes made through it reach the shared
                // record.
                return _skill;
            }
            set
            {
                // Replacing the Skill also changes which record Id reads and writes.
                _skill = value;

            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
        {
            get
            {
                // Maps Id onto idSkill; throws NullReferenceException if the Skill is null.
                return _skill.idSkill;
            }
            set
            {
                // Changes the id on the shared Skill record itself.
                _skill.idSkill = value;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SkillItem"/> class.
        /// </summary>
        /// <param name="skill">Type <see cref="Skill"/></param>
        public SkillItem(Skill skill)
        {
            // A null Skill is stored as given, and only a later use of Id fails.
            _skill = skill;
        }
        #endregion
    }
}
