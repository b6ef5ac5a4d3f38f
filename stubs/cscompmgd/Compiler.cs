// Stand-in for Microsoft.CSharp.Compiler / CompilerError of the .NET Framework's cscompmgd
// assembly (not in the net48 reference-assembly package). Compile builds the given sources with
// CodeDom's CSharpCodeProvider: "target" option "exe"/"winexe" makes an executable, anything
// else a library; imports are the referenced assemblies.
using System.CodeDom.Compiler;
using System.Collections;
using System.Linq;

namespace Microsoft.CSharp
{
    public class CompilerError
    {
        public string ErrorMessage;
        public string SourceFile;
        public int SourceLine;
    }

    public class Compiler
    {
        public static CompilerError[] Compile(string[] sourceTexts, string[] sourceTextNames, string target, string[] imports, IDictionary options)
        {
            string kind = options?["target"] as string;
            var parameters = new CompilerParameters(imports ?? new string[0], target)
            {
                GenerateExecutable = kind == "exe" || kind == "winexe",
                GenerateInMemory = false,
            };

            using (var provider = new CSharpCodeProvider())
            {
                CompilerResults results = provider.CompileAssemblyFromSource(parameters, sourceTexts);
                return results.Errors.Cast<System.CodeDom.Compiler.CompilerError>().Select(e => new CompilerError
                {
                    ErrorMessage = e.ErrorText,
                    SourceFile = e.FileName,
                    SourceLine = e.Line,
                }).ToArray();
            }
        }
    }
}
