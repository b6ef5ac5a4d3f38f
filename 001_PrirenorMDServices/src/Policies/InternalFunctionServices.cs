/*
 * Serves a fixed set of six built-in functions: Sum, Substract, Multiply, Divide, CurrentDateTime
 * and CurrentDate. InternalFunctionServices holds one InternalFunction per kind in readonly
 * fields, each with a fixed Guid. On first use it builds a dictionary keyed by function type from
 * those fields, and GetAll and GetByFunctionType read that dictionary. InternalFunctionSource
 * fills an internal source with six new objects that carry the same ids and types, so both paths
 * agree on identifiers.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.Collections;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Persistence.Internal;

namespace Prirenor.MD.Services.Policies
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class InternalFunctionServices : ServiceBase<InternalFunction>, IInternalFunctionServices
    {

        private ICatalogServices _catalogServices;
        /// <summary>
        /// Default Constructor at moment
        /// Necessary at this time but in the future maybe
        /// </summary>
        /// <param name="catalogServices"></param>

        public InternalFunctionServices(ICatalogServices catalogServices) : base(catalogServices)
        {
            this._catalogServices = catalogServices;
        }

        /// <summary>
        /// Each fixed id must stay equal to the one InternalFunctionSource.Init adds for the same
        /// type; otherwise the two paths would name the same function differently.
        /// </summary>
        private readonly InternalFunction _sum = new InternalFunction(new Guid("5174ED87-93F5-4398-9A2B-B79A64765E86"), InternalFunctionType.Sum);
        private readonly InternalFunction _substract = new InternalFunction(new Guid("33519141-BD79-4ED7-A6B0-DBB4217B0940"), InternalFunctionType.Substract);
        private readonly InternalFunction _multiply = new InternalFunction(new Guid("0E2CD48D-D018-42BB-9B01-827064F1A79A"), InternalFunctionType.Multiply);
        private readonly InternalFunction _divide = new InternalFunction(new Guid("BF918CB7-48C2-4AE8-BA75-B70DF33E23E6"), InternalFunctionType.Divide);
        private readonly InternalFunction _currentDateTime = new InternalFunction(new Guid("87A7713C-1651-46F0-AF29-A7A7C2B00955"), InternalFunctionType.CurrentDateTime);
        private readonly InternalFunction _currentDate = new InternalFunction(new Guid("7CFE8F2E-E3FC-45CD-B91E-24B88D306A7C"), InternalFunctionType.CurrentDate);

        /// <summary>
        /// Stays null until InternalFunctions is first read; after that, the same instance is
        /// returned on every read.
        /// </summary>
        CDictionary<InternalFunctionType, InternalFunction> _functions;
        public CDictionary<InternalFunctionType, InternalFunction> InternalFunctions
        {
            get
            {
                if (this._functions == null)
                {
                    // Each key comes from its object's own FunctionType, so every entry's key
                    // matches its value.
                    this._functions = new CDictionary<InternalFunctionType, InternalFunction>{
                    {_sum.FunctionType, _sum},
                    {_substract.FunctionType, _substract},
                    {_multiply.FunctionType, _multiply},
                    {_divide.FunctionType, _divide},
                    {_currentDateTime.FunctionType, _currentDateTime},
                    {_currentDate.FunctionType, _currentDate},
                };
                }
                return _functions;
            }
        }

        /// <summary>
        /// Copies the values into a new list, so callers may add or remove items without touching
        /// the dictionary; the InternalFunction objects themselves are shared.
        /// </summary>
        public List<InternalFunction> GetAll()
        {
            return new List<InternalFunction>(InternalFunctions.Values);
        }

        /// <summary>
        /// Each of the six types listed above finds its object; what happens for a type outside
        /// that set depends on the CDictionary indexer.
        /// </summary>
        public InternalFunction GetByFunctionType(InternalFunctionType type)
        {
            return InternalFunctions[type];
        }
    }

    /// <summary>
    /// The InternalFunctionSource in a relational source format
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    class InternalFunctionSource : InternalSourceBase<InternalFunction>
    {
        /// <summary>
        /// Adds fresh InternalFunction instances rather than the service's fields, so they match by
        /// id and type but are not the same objects.
        /// </summary>
        public override void Init()
        {
            this.Add(new InternalFunction(new Guid("5174ED87-93F5-4398-9A2B-B79A64765E86"), InternalFunctionType.Sum));
            this.Add(new InternalFunction(new Guid("33519141-BD79-4ED7-A6B0-DBB4217B0940"), InternalFunctionType.Substract));
            this.Add(new InternalFunction(new Guid("0E2CD48D-D018-42BB-9B01-827064F1A79A"), InternalFunctionType.Multiply));
            this.Add(new InternalFunction(new Guid("BF918CB7-48C2-4AE8-BA75-B70DF33E23E6"), InternalFunctionType.Divide));
            this.Add(new InternalFunction(new Guid("87A7713C-1651-46F0-AF29-A7A7C2B00955"), InternalFunctionType.CurrentDateTime));
            this.Add(new InternalFunction(new Guid("7CFE8F2E-E3FC-45CD-B91E-24B88D306A7C"), InternalFunctionType.CurrentDate));

        }
    }
}
