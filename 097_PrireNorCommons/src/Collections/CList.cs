/*
 * Extends List<T> with string joining, conditional add and remove, comparer-based containment,
 * minimum and maximum search, element-wise equality and de-duplication. The joining, add, remove
 * and contains helpers forward to ListUtils with the list itself as the target, while the minimum,
 * maximum, equality and Distinct logic is written here. Equals, GetHashCode and Distinct all
 * depend on element order, and they use the default equality comparer unless one is passed.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Commons.Collections
{
  /// <summary>
  /// Una especialización de <see cref="List{T}"/> con nuevos métodos
  /// </summary>
  /// <typeparam name="T">Tipo de elementos de la lista</typeparam>
  public class CList<T> : List<T>
  {
    #region Constructors

		/// <summary>
		/// Constructor por defecto
		/// </summary>
    public CList() : base() { }

		/// <summary>
		/// Constructor a partir de una entidad <see cref="T:IEnumerable"/>
		/// </summary>
		/// <param name="collection">Entidad <see cref="T:IEnumerable"/> base</param>
    public CList(IEnumerable<T> collection) : base(collection) { }

		/// <summary>
		/// Constructor con capacidad predefinida
		/// </summary>
		/// <param name="capacity">Capacidad predefinida por el usuario</param>
    public CList(int capacity) : base(capacity) { }

    /// <summary>
    /// Inicializa una nueva instancia de la clase CList con valores opcionales
    /// </summary>
    /// <param name="aoValues">Los valores para inicializar la lista</param>
    public CList(params T[] aoValues) : base(aoValues.Length)
		{
			// The base constructor has already reserved exactly aoValues.Length slots, so AddRange
			// fills them without the list regrowing.
			AddRange(aoValues);
		}

    #endregion

    #region Custom Methods

		/// <summary>
		/// Une una lista de cadenas con un separador entre cada elemento, retornando una única cadena
		/// </summary>
		/// <param name="sSeparator">Cadena a utilizar como separador</param>
		public string JoinToString(string sSeparator)
		{
			// Joins the whole list, from index 0 through the current Count.
			return JoinToString(sSeparator, 0, Count);
		}
		
		/// <summary>
		/// Une una lista de cadenas con un separador entre cada elemento, retornando una única cadena, comenzando en un indice inicial y con un número determinado de elementos
		/// </summary>
		/// <param name="sSeparator">Cadena a utilizar como separador</param>
		/// <param name="iStartIndex">Indice dentro de la lista desde donde comenzar</param>
		/// <param name="iCount">Numero de elementos a unir</param>
		public string JoinToString(string sSeparator, int iStartIndex, int iCount)
		{
			return ListUtils.JoinToString(this, sSeparator, iStartIndex, iCount);
		}

		/// <summary>
		/// Forwards to ListUtils with this list as the target, like the helpers below it.
		/// </summary>
		public void AddIfNotExists(T oValue)
		{
			ListUtils.AddIfNotExists(this, oValue);
		}

		public void AddIfNotExists(T oValue, IEqualityComparer<T> oComparer)
		{
			ListUtils.AddIfNotExists(this, oValue, oComparer);
		}

		public void RemoveIfExists(T oValue, IEqualityComparer<T> oComparer)
		{
			ListUtils.RemoveIfExists(this, oValue, oComparer);
		}

		/// <summary>
		/// Distinct uses this overload to test membership with a custom comparer.
		/// </summary>
		public bool Contains(T oItem, IEqualityComparer<T> oComparer)
		{
			return ListUtils.Contains(this, oItem, oComparer);
		}

    /// <summary>
    /// Obtiene el máximo de la lista, basado en el comparador indicado
    /// </summary>
    /// <param name="oComparer">Comparador a utilizar</param>
		public T GetMaximum(IComparer<T> oComparer)
		{
			// Wraps the IComparer's Compare method as a Comparison delegate, so both overloads
			// share one loop.
			return GetMaximum(new Comparison<T>(oComparer.Compare));
		}

    /// <summary>
    /// Obtiene el máximo de la lista, basado en el comparador indicado
    /// </summary>
    /// <param name="oComparer">Comparador a utilizar</param>
    public T GetMaximum(Comparison<T> oComparer)
		{
			// An empty list has nothing to seed the search with, so the method throws instead of
			// returning default(T).
			if ( Count == 0 )
				throw new InvalidOperationException("Cannot calculate maximum value on empty list.");

			// Seeds the result with the first element. The loop then compares that element with
			// itself, which yields zero and changes nothing.
			T oResult = base[0];
			foreach ( T oItem in this )
			{
				// The test is strictly greater, so the earliest of several equal maxima is kept.
				// Example: for 4, 9, 9 the first 9 is returned, which matters when equal elements
				// are distinct objects.
				if ( oComparer(oItem, oResult) > 0 )
					// El item actual es mayor que el máximo anterior
					oResult = oItem;
			}

			return oResult;
		}

    /// <summary>
    /// Obtiene el mínimo de la lista, basado en el comparador indicado
    /// </summary>
    /// <param name="oComparer">Comparador a utilizar</param>
		public T GetMinimum(IComparer<T> oComparer)
		{
			return GetMinimum(new Comparison<T>(oComparer.Compare));
		}

    /// <summary>
    /// Obtiene el mínimo de la lista, basado en el comparador indicado
    /// </summary>
    /// <param name="oComparer">Comparador a utilizar</param>
		public T GetMinimum(Comparison<T> oComparer)
		{
			if ( Count == 0 )
				throw new InvalidOperationException("Cannot calculate minimum value on empty list.");

			T oResult = base[0];
			foreach ( T oItem in this )
			{
				// The test is strictly less, so the earliest of several equal minima is returned.
				if ( oComparer(oItem, oResult) < 0 )
					// El item actual es menor que el mínimo anterior
					oResult = oItem;
			}

			return oResult;
		}

    #endregion

    #region Equality Implementation

		public override bool Equals(object obj)
		{
			bool bResult = false;

			// Only another CList<T> can compare equal. A plain List<T> holding the same elements,
			// or any other type, gives false.
			CList<T> oList = obj as CList<T>;
			if ( oList != null )
			{
				// La lista a evaluar es del tipo soportado: utilizar el comparador de mi clase
				bResult = base.Equals(obj) || this.Equals(oList);
			}

			return bResult;
		}

		public override int GetHashCode()
		{
			// Order-sensitive fold that agrees with Equals under the default comparer, with each
			// null counting as 0. Example for ints 1 and 2: 17*31+1 = 528, then 528*31+2 = 16370.
			// The unchecked context lets large products wrap instead of throwing.
			int iHash = 17;
			foreach ( T oItem in this )
				iHash = unchecked(iHash * 31 + (oItem == null ? 0 : EqualityComparer<T>.Default.GetHashCode(oItem)));
			return iHash;
		}

		public bool Equals(CList<T> obj)
		{
			return Equals(obj, EqualityComparer<T>.Default);
		}

		public bool Equals(CList<T> obj, IEqualityComparer<T> oComparer)
		{
			// A null argument or a different Count rules out equality before any element is
			// compared.
			bool bResult = obj != null && this.Count == obj.Count;
			if ( bResult )
			{
				// Dos listas son iguales si tienen el mismo tamaño y los mismos elementos en el mismo orden
				for ( int iCount = 0; iCount < Count; iCount++ )
				{
					// Two nulls at the same index count as equal and are skipped. Exactly one null
					// means the lists differ, so the comparer is never called with a null.
					if ( base[iCount] != null || obj[iCount] != null )
					{
						// After ensure that neither element is null, test equality with comparer
						if ( base[iCount] == null || obj[iCount] == null || !oComparer.Equals(base[iCount], obj[iCount]) )
						{
							bResult = false;
							break;
						}
					}
				}
			}

			return bResult;
		}

    /// <summary>
    /// Returns a new list containing only the distinct elements of array using the default equality comparer
    /// </summary>
    public CList<T> Distinct()
    {
      return Distinct(EqualityComparer<T>.Default);
    }

    /// <summary>
    /// Returns a new list containing only the distinct elements of array using the specified equality comparer
    /// </summary>
    /// <param name="oComparer">The equality comparer to use</param>
    public CList<T> Distinct(IEqualityComparer<T> oComparer)
    {
      // Builds a new list and leaves this one unchanged. A value is added only if no value already
      // kept matches it, so the first occurrence wins and the original order is kept. Example: a,
      // A, b with a case-insensitive string comparer gives a, b.
      CList<T> oResult = new CList<T>();

      foreach ( T oValue in this )
      {
        if ( !oResult.Contains(oValue, oComparer) )
        {
          oResult.Add(oValue);
        }
      }

      return oResult;
    }
		#endregion
	}
}
