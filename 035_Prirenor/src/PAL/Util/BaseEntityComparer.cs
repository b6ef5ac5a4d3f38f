using PrireNor.EntityManager.Entities.I18N;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;
using System;
using System.Collections.Generic;

namespace PrireNor.PAL.Util
{
    /// <summary>
    /// Sorts by each unit in order; the first unit that finds a difference decides.
    /// </summary>
    public class BaseEntityComparer : IComparer<IBaseEntity>
    {
        private List<BaseEntityComparerUnit> _comparableUnits;
        /// <summary>
        /// Localized values are cached for each entity and path for the life of this comparer, so a
        /// new comparer is needed if values change.
        /// </summary>
        private Dictionary<IBaseEntity, Dictionary<string, object>> localizedvalues = new Dictionary<IBaseEntity, Dictionary<string, object>>();
        private DefaultEntityLocalizator _defaultEntityLocalizator = new DefaultEntityLocalizator();

        public BaseEntityComparer(List<BaseEntityComparerUnit> comparableUnits)
        {
            this._comparableUnits = comparableUnits;
        }


    #region IComparer Members

        /// <summary>
        /// Compara dos IBaseEntity según los criterios que se especifican
        /// en la lista de comparadores.  Si es necesario realizar diversas
        /// acciones de comparación, se realizan en orden hasta realizar la primera
        /// que indique diferencia.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(IBaseEntity x, IBaseEntity y)
        {
            int result = 0;

            foreach (BaseEntityComparerUnit comparer in _comparableUnits)
            {
                IEntityLocalizator localizator = comparer.EntityLocalizator;
                // With no localizator on the unit, the shared default is used.
                if (localizator == null)
                    localizator = _defaultEntityLocalizator;

                result = InnerCompare(x, y, comparer.XPath, comparer.OrderType, localizator);
                // Si existe diferencia, ya no es necesario realizar más
                // comparaciones
                if (result != 0)
                    break;
            }
            return result;
        }
	    #endregion

        private object GetLocalizedValue(IBaseEntity be, string path, IEntityLocalizator localizator)
        {
            if (!localizedvalues.ContainsKey(be))
            {
                // Entities are keyed by their own Equals/GetHashCode, so two entities that compare
                // equal share one cache entry.
                localizedvalues.Add(be, new Dictionary<string, object>());
            }
            if (!localizedvalues[be].ContainsKey(path))
            {
                localizedvalues[be].Add(path, localizator.GetLocalizedValue(be, path));
            }
            return localizedvalues[be][path];
        }

        /// <summary>
        /// Realiza una comparación entre dos objetos Comparables
        /// en base a un xpath y su sentido
        /// </summary>
        /// <param name="o1">Objeto que se compara</param>
        /// <param name="o2">Objeto contra el cual se compara</param>
        /// <param name="path">XPath que indica la variable por la cual se compara
        /// los dos objetos</param>
        /// <param name="orderType">Indica si la comparación se realiza en sentido
        /// ascendente, para descendente es false</param>
        /// <exception cref="BAPropertyException">Error al recuperar los datos de
        /// acuerdo al XPath indicado</exception>
        /// <returns>Debido a que se trata de una comparación entre objetos que puede
        /// ser en cualquier sentido, su retorno puede ser cero, negativo o positivo,
        /// sin embargo si ocurre que no diferencia estos objetos, no produce error</returns>
        private int InnerCompare(IBaseEntity o1, IBaseEntity o2, String path, bool orderType, IEntityLocalizator entityLocalizator)
        {
            try
            {
                //get null localized value
                object val1 = GetLocalizedValue(o1, path, entityLocalizator);
                object val2 = GetLocalizedValue(o2, path, entityLocalizator);
                // Nulls sort last in both directions, since the null check comes before the
                // direction is applied.
                if (val1 == null && val2 == null)
                    return 0;
                if (val1 == null)
                    return 1;
                if (val2 == null)
                    return -1;
                
                IBaseEntity val1beval = val1 as IBaseEntity;
                if (val1beval != null)
                {
                    // Related entities are compared by their ids.
                    val1 = val1beval.getId();
                }
                IBaseEntity val2beval = val2 as IBaseEntity;
                if (val2beval != null)
                {
                    val2 = val2beval.getId();
                }

                
                // Si ambos valores son comparables
                if (val1 is IComparable && val2 is IComparable)
                {
                    // Swapping the operands gives descending order. Values of different types can
                    // throw in CompareTo, and only BABeanUtilsException is wrapped.
                    return orderType ? ((IComparable)val1).CompareTo(val2) :
                        ((IComparable)val2).CompareTo(val1);
                }

                //No se diferenciaron
                return 0;

            }
            catch (BABeanUtilsException e)
            {
                throw new PrireNorRuntimeException(
                    "Unable to compare xpath objects " + path, e);
            }
        }
    }
}
