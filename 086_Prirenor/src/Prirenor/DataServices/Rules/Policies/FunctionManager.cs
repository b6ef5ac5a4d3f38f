/*
 * Holds one lazily built, process-wide catalog of functions: six built-in arithmetic and date
 * functions followed by library functions read through BPValueObjectDA. getFunctions and
 * getFunction hand out Clone() results rather than the cached entries. clearFunctionCache drops
 * the instance, so the next getInstance builds the list again and reads the library functions
 * anew.
 */
using System.Collections;
using PrireNor.BusinessEntities.Rules.Policies;
using Vision.Defs;

namespace PrireNor.DataServices.Rules.Policies
{
	/// <summary>
	/// Administrado singleton para manejar las funciones leídas
	/// desde una conexion pa la BD
	/// </summary>
	public class FunctionManager
	{
		private ArrayList functions;
		private static FunctionManager instance;
	
		public static FunctionManager getInstance()
		{
			if(instance == null)
			{
				instance = new FunctionManager();
			}
			return instance;
		}
		public static void clearFunctionCache()
		{
			instance = null;
		}

		public ArrayList getFunctions()
		{
			ArrayList result = new ArrayList();
			foreach(FunctionVO function in functions)
				result.Add(function.Clone());
			return result;
		}

		/// <summary>
		/// Returns a clone of the first entry with the given id, or null when none matches. Because
		/// the built-ins come first, a library function with an id from 1 to 6 is never returned
		/// here.
		/// </summary>
		public FunctionVO getFunction(int id)
		{
			FunctionVO result=null;
			foreach(FunctionVO function in functions)
			{
				if(function.Id==id)
				{
					result =(FunctionVO) function.Clone();
					break;
				}
			}
			return result;
			
		}
		
		private FunctionManager()
		{
			functions = new ArrayList();

			FunctionVO function;
			ArgumentVO arg1, arg2;
			// Each built-in gets a newly created args list, so no two functions share one argument
			// list.
			ArrayList args = new ArrayList();

			arg1 = new ArgumentVO("argument1","",EDataType.Numeric);
			args.Add(arg1);
			arg2 = new ArgumentVO("argument2","",EDataType.Numeric);
			args.Add(arg2);
			function = new FunctionVO(1,"sum","",EDataType.Numeric,args,false);
			functions.Add(function);			

			args = new ArrayList();
			arg1 = new ArgumentVO("argument1","",EDataType.Numeric);
			args.Add(arg1);
			arg2 = new ArgumentVO("argument2","",EDataType.Numeric);
			args.Add(arg2);
			function = new FunctionVO(2,"multiply","",EDataType.Numeric,args,false);
			functions.Add(function);			

			args = new ArrayList();
			arg1 = new ArgumentVO("argument1","",EDataType.Numeric);
			args.Add(arg1);
			arg2 = new ArgumentVO("argument2","",EDataType.Numeric);
			args.Add(arg2);
			function = new FunctionVO(3,"substract","",EDataType.Numeric,args,false);
			functions.Add(function);			
			
			args = new ArrayList();
			arg1 = new ArgumentVO("argument1","",EDataType.Numeric);
			args.Add(arg1);
			arg2 = new ArgumentVO("argument2","",EDataType.Numeric);
			args.Add(arg2);
			function = new FunctionVO(4,"divide","",EDataType.Numeric,args,false);
			functions.Add(function);			

			args = new ArrayList();
			function = new FunctionVO(5,"currentDate","",EDataType.DateTime ,args,false);
			functions.Add(function);			

			args = new ArrayList();
			function = new FunctionVO(6,"currentDateTime","",EDataType.DateTime ,args,false);
			functions.Add(function);			

			
			// Library functions are appended after the built-ins, so getFunctions lists ids 1 to 6
			// first.
			functions.AddRange(BPValueObjectDA.getLibraryFunctions());
		}

	}
	

}
