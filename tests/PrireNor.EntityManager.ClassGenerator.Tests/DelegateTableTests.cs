using System.Collections.Generic;
using System.Reflection;
using PrireNor.EntityManager.ClassGenerator;
using PrireNor.EntityManager.ClassGenerator.DA;
using Xunit;

namespace PrireNor.EntityManager.ClassGenerator.Tests
{
    /// <summary>The getter and setter tables of an entity whose last attribute is its surrogate key.</summary>
    public class DelegateTableTests
    {
        // The surrogate key comes last and the entity has a left fact: one comma separates the
        // attributes from the facts, never two.
        [Fact]
        public void DelegateTables_SurrogateKeyLastWithFacts_HaveNoDoubleComma()
        {
            var entity = new EntityTO();
            entity.setEntName("Order");
            entity.setEntSurrogateKey("idOrder");
            entity.setEntType(1);
            var name = new AttribTO();
            name.setAttribSrc("ordName");
            name.setAttribName("Name");
            name.setAttribType("15");
            var key = new AttribTO();
            key.setAttribSrc("idOrder");
            key.setAttribName("idOrder");
            key.setAttribType("2");
            entity.setAttributesTO(new List<AttribTO> { name, key });
            var fact = new FactTO();
            fact.setFactName("Lines");
            entity.setChildLeftFacts(new List<FactTO> { fact });
            var creator = new CodeCreator(entity, "PrireNor.EntityManager.Entities");

            foreach (var method in new[] { "getDelegatesHashSourceCode", "setDelegatesHashSourceCode" })
            {
                var code = (string)typeof(CodeCreator).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(creator, null);
                var compact = System.Text.RegularExpressions.Regex.Replace(code, @"\s+|//[^\n]*", "");
                Assert.Contains("\"Lines\"", compact);
                Assert.DoesNotContain(",,", compact);
            }
        }
    }
}
