/*
 * Writes one C# source file holding the member list of a partial entity class, built from a list
 * of model elements. A caller builds a ClassGenerator with an output directory and class name,
 * then calls generate, which hands off to generarFuente. That method picks the file name from the
 * generation mode, writes fixed using directives, a namespace and a class header, and then writes
 * one member per element whose type is ATTRIBUTE. Each member's C# type comes from the
 * AttributeType singleton's lookup table. The mode field is set only by its initializer, so the
 * properties form is the one produced.
 */
using System;
using System.IO;

using PrireNor.UtilCommon.StringUtil;

namespace PrireNor.EntityManager.ClassGenerator
{
	/// <summary>
    /// Type of methods to be generted for every entity attribute
	/// </summary>
    public enum ClassGeneratorMethodType
    {
        /// <summary>
        /// Allow generating setters and getters
        /// </summary>
        GeneratePlainAttribues,

        /// <summary>
        /// Allow generating public properties
        /// </summary>
        GenerateProperties,
    };
	
    /// <summary>
    /// Summary description for ClassGenerator.
    /// </summary>
    public class ClassGenerator
    {
        /// <summary>
        /// Used twice: as the prefix of the output file name and as the prefix of the generated
        /// class name.
        /// </summary>
        private string mClassName;

        /// <summary>
        /// Path to the driectory where all source files will be generated
        /// </summary>
        private string mSourceFilesPath;

        /// <summary>
        /// Class generation method type
        /// </summary>
        private ClassGeneratorMethodType mClassGeneratorMethodType = ClassGeneratorMethodType.GenerateProperties;

        /// <summary>
        /// Neither argument is checked, so a null or empty value only shows up later, when the file
        /// is opened.
        /// </summary>
        public ClassGenerator(string path, string className)
        {
            mClassName = className;

            // define position where source files will be created
            mSourceFilesPath = path;           
        }

		
        /// <summary>
	    /// Funcion que genera el codigo fuente de la clase.
	    /// </summary>
	    /// <param name="attributes">instancia de EntityAttributes</param>
	    /// <returns>Bool indicando éxito o fracaso de la operacion</returns>
	    public bool generate(EntityAttributes attributes, string mapName, string entityName, string entityDescription)
	    {
		    // Any I/O failure inside generarFuente propagates as an exception and is not turned
		    // into a false result.
		    this.generarFuente(attributes, mapName, entityName, entityDescription);

		    // The result is always true whenever control reaches here, so callers learn of failure
		    // only through exceptions.
		    return true;
	    }
		
        /// <summary>
        /// Parameters are used as follows: mapName becomes the root of the generated namespace, and
        /// entityName appears only inside generated doc comments. attributes must expose an
        /// ArrayList in Data, because the loops cast it directly.
        /// </summary>
        private void generarFuente(EntityAttributes attributes, string mapName, string entityName, string entityDescription)
        {			
            // Lowercased here for the class summary, then uppercased again where each member
            // comment is written.
            entityName = entityName.ToLower();                        

            string attName;
            string methodName;
            string propertyName;  

		    // Escribir a archivo
            StreamWriter output;

            // The mode decides only the file-name suffix here; the same mode is checked again
            // below to choose the member shape. For example, path "out" and class "Order" in
            // properties mode give out/OrderProperties.cs on Unix.
            switch (this.mClassGeneratorMethodType)
            {
                    // Generate as properties
                case ClassGeneratorMethodType.GenerateProperties:
                    // This StreamWriter constructor creates the file or overwrites an existing
                    // one, so regenerating replaces the previous output completely.
                    output = new StreamWriter(this.mSourceFilesPath + Path.DirectorySeparatorChar + mClassName + "Properties.cs");            
                break;
                
                    // Generate as setters and getters
                case ClassGeneratorMethodType.GeneratePlainAttribues:
                    output = new StreamWriter(this.mSourceFilesPath + Path.DirectorySeparatorChar + mClassName + "Methods.cs"); 
                break;
                
                // Never reached with the two defined enum values; it falls back to the same file
                // name as the getter/setter mode.
                default:
                    output = new StreamWriter(this.mSourceFilesPath + Path.DirectorySeparatorChar + mClassName + "Methods.cs");            
                break;
            }


            output.WriteLine("using System;");
            output.WriteLine("using System.Globalization;");
            output.WriteLine("using System.IO;");
            output.WriteLine("using System.Configuration;");
            output.WriteLine("using System.Collections.Specialized;");
            output.WriteLine("using System.Diagnostics;");
            output.WriteLine("using System.Threading;");
            output.WriteLine("using System.Text;");
            output.WriteLine("using System.Data;");
            output.WriteLine("using System.ServiceModel;");
            output.WriteLine();
            output.WriteLine("using PrireNor.DA.Transfer;");
            output.WriteLine("using PrireNor.EntityManager.DataContract;");
            output.WriteLine("using PrireNor.EntityManager.Exceptions;");
            output.WriteLine("using PrireNor.EntityManager.PrireNorServiceTrace;");
            output.WriteLine("using PrireNor.Defs;");
            output.WriteLine("using PrireNor.DA;");
            output.WriteLine();

            // For example, a mapName of "Sales" places the class in Sales.Entities.
            output.WriteLine("namespace " + mapName + ".Entities");
            output.WriteLine("{");
            output.WriteLine("    /// <summary>");
            output.WriteLine("	/// Entity that represent the " + entityName + " table in the data base.");
            // The current time is written into the output, so two runs over the same input never
            // produce identical files.
            output.WriteLine("    /// This class was generated on " + DateTime.Now.ToString() + ".");
            output.WriteLine("	/// For this project update any get or set method you must do the following things:");
            output.WriteLine("	/// 1. Verify the _temporalOperationAliases variable must have all the attributes");
            output.WriteLine("    /// related to the get or set method you implement or update..");
            output.WriteLine("	/// 2. To get the values of the attributes must use the sentence: this.Get();.");
            output.WriteLine("	/// 3. To set the parameters to be performed in get operations must use the sentence: this.SetParameters();");
            output.WriteLine("    /// </summary>");
            // Emitted as partial, so the members written here can join other parts of the same
            // class declared in other files.
            output.WriteLine("    public partial class " + mClassName + "Entity");
            output.WriteLine("    {");

            // Must match the switch above, since the file name and the member shape are chosen
            // separately from the same field.
            switch (this.mClassGeneratorMethodType)
            {
                    // Generate as properties
                case ClassGeneratorMethodType.GenerateProperties:
                    // Gereate properties
                    foreach (PrireNor.Metadata.CModelElement att in ((System.Collections.ArrayList)attributes.Data))
                    {
                        // Exclude attributes that belongs to aggregations
                        if (att.getType() == PrireNor.Metadata.CModelElement.ATTRIBUTE)
                        {
                            output.WriteLine("        /// <summary>");
                            output.WriteLine("        /// Get and Set the " + entityName.ToUpper() + ":" + att.Name.ToUpper()+ " parameter");
                            output.WriteLine("        /// </summary>");

                            attName = att.Name;

                            // The property name is derived through StringUtil, while the data-item
                            // attribute below uses the raw att.Name, so the two can differ.
                            propertyName = StringUtil.SqlFriendlyString(attName);          
                            methodName = StringUtil.FirstLetterToUpper(attName);

                            // Each attribute name must exist as a member of DataItemType, or the
                            // generated file will not compile.
                            output.WriteLine("        [TransferDataProp(DataItem = DataItemType." + att.Name + ")]");
                            // If the type id has no entry in the table, the Hashtable lookup
                            // returns null, and concatenation turns that into an empty string,
                            // leaving no type before the name. The same happens for id "0", which
                            // maps to "".
                            output.WriteLine("        public " + AttributeType.getInstance().getCodeType(att.Type) + " " + propertyName + " { get; set; }");	  
                        }            
                    }
                break;
                
                    // Generate as setters and getters
                case ClassGeneratorMethodType.GeneratePlainAttribues:
                    // Generate as methods
                    foreach (PrireNor.Metadata.CModelElement att in ((System.Collections.ArrayList)attributes.Data))
                    {
                        // Exclude attributes that belongs to aggregations
                        if (att.getType() == PrireNor.Metadata.CModelElement.ATTRIBUTE)
                        {
                            output.WriteLine("        /// <summary>");
                            output.WriteLine("        /// To Get the " + entityName.ToUpper() + ":" + att.Name.ToUpper() + " parameter value");
                            output.WriteLine("        /// </summary>");

                            attName = att.Name;

                            propertyName = StringUtil.SqlFriendlyString(attName);          
                            methodName = StringUtil.FirstLetterToUpper(attName);

                            // The getter returns this.<propertyName>, so a member with that name
                            // has to be declared in another part of the partial class.
                            output.WriteLine("        public " + AttributeType.getInstance().getCodeType(att.Type) + " Get" + propertyName + "()");          
                            output.WriteLine("        {");
                            output.WriteLine("            return this." + propertyName + ";");
                            output.WriteLine("        }");
                            output.WriteLine();

                            output.WriteLine("        /// <summary>");
                            output.WriteLine("        /// To Set the " + entityName.ToUpper() + ":" + att.Name.ToUpper() + " parameter value");
                            output.WriteLine("        /// </summary>");
                            // The setter takes the same mapped type as the getter, so both stay
                            // consistent with the lookup table.
                            output.WriteLine("        public void Set" + propertyName + "( " + AttributeType.getInstance().getCodeType(att.Type) + " param )");
                            output.WriteLine("        {");
                            output.WriteLine("            this." + propertyName + " = param;");
                            output.WriteLine("        }");
                            output.WriteLine();                            
                        }            
                    }
                break;
                
               // An unknown mode writes no members, which leaves an empty class body.
               default:
               break;
            }

            // These two lines close the class and then the namespace, and they are written
            // whatever the mode.
            output.WriteLine("        }");
            output.WriteLine("    }");
            // Pushes any buffered text to the file before it is closed.
            output.Flush();

            // Cerrar archivos
            output.Close();
        }
    } // Class.
} // Nmsp.
