/*
 * Supplies compiler references for Razor templates. It snapshots the loaded assemblies that exist
 * on disk as file paths, then yields a fixed list of them picked by file name, plus this library's
 * own assembly. Because this is an iterator, the scan runs again each time the result is
 * enumerated.
 */
using RazorEngine.Compilation;
using RazorEngine.Compilation.ReferenceResolver;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Bralera.Common.Tools.Html
{
    class HtmlToolsReferenceResolver : IReferenceResolver
    {
        public IEnumerable<CompilerReference> GetReferences(TypeContext context, IEnumerable<CompilerReference> includeAssemblies = null)
        {
            var loadedAssemblies = CompilerServicesUtility.GetLoadedAssemblies()
                .Where(a => !a.IsDynamic && !a.FullName.Contains("Version=0.0.0.0") && File.Exists(a.Location) && !a.Location.Contains("CompiledRazorTemplates.Dynamic"))
                .GroupBy(a => a.GetName().Name)
                .Select(grp => grp.First(y => y.GetName().Version == grp.Max(x => x.GetName().Version)))
                .Select(a => CompilerReference.From(a))
                .Concat(includeAssemblies ?? Enumerable.Empty<CompilerReference>())
                .Select(r => r.GetFile())
                .ToArray();

            yield return CompilerReference.From(FindLoaded(loadedAssemblies, "mscorlib.dll"));
            yield return CompilerReference.From(FindLoaded(loadedAssemblies, "System.dll"));
            yield return CompilerReference.From(FindLoaded(loadedAssemblies, "System.Core.dll"));
            yield return CompilerReference.From(FindLoaded(loadedAssemblies, "RazorEngine.dll"));
            yield return CompilerReference.From(FindLoaded(loadedAssemblies, "Microsoft.CSharp.dll"));
            //these lines of code will take into account types that are used in the razor template of the current library
            yield return CompilerReference.From(FindLoaded(loadedAssemblies, "Bralera.Kiosk.HtmlBasedPrinting.dll"));
            yield return CompilerReference.From(typeof(HtmlToolsReferenceResolver).Assembly);
        }

        /// <summary>
        /// Matching on the directory separator plus the name keeps "System.dll" from matching a
        /// path ending in "MySystem.dll". First throws if no path matches, which ends the
        /// enumeration with an exception.
        /// </summary>
        private string FindLoaded(IEnumerable<string> refs, string find)
        {
            return refs.First(r => r.EndsWith(Path.DirectorySeparatorChar + find));
        }
    }
}
