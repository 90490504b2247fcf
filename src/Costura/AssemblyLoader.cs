/*
 * Resolves assemblies the runtime cannot find on its own by serving them from manifest resources
 * embedded in the executing assembly. Attach subscribes ResolveAssembly to the current AppDomain's
 * AssemblyResolve event at most once. Each time the event fires, the handler looks in three places
 * in order: a cache of names that already failed, the assemblies already loaded in the domain, and
 * the resource tables built in the static constructor. A hit in those tables is read from its
 * resource, inflated when its name ends in ".compressed", and loaded from bytes, together with its
 * symbol resource when one is listed. Names that cannot be served are remembered, so later
 * requests with the same name string skip the lookup.
 */
#pragma warning disable 1591, 0436, 0105

// ReSharper disable RedundantUsingDirective
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security;
using System.Threading;

namespace Costura
{
    /// <summary>
    /// Static, so the lookup tables, the failure cache and the attach flag are shared by all calls
    /// within the AppDomain that loads this type.
    /// </summary>
    static class AssemblyLoader
    {
        /// <summary>
        /// Guards nullCache, the only table here written after type initialization. ResolveAssembly
        /// takes the lock only around each read and write of that cache, not while searching or
        /// loading, so it is held briefly.
        /// </summary>
        static readonly object nullCacheLock = new object();
        /// <summary>
        /// Keys are the full names exactly as passed in ResolveEventArgs.Name, with version,
        /// culture and token, not the lowercased keys of the resource tables. Only presence is
        /// checked, so the bool value carries nothing. Entries are added and never removed, so a
        /// name that failed once fails fast for the life of the AppDomain.
        /// </summary>
        static readonly Dictionary<string, bool> nullCache = new Dictionary<string, bool>();

        /// <summary>
        /// Maps a lookup key to the manifest resource holding the assembly image. A key is the
        /// lowercased simple name, prefixed with the culture name and a dot for satellite
        /// assemblies. Lookups use the default case-sensitive comparer, so the culture part must
        /// match in case too.
        /// </summary>
        static readonly Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        /// <summary>
        /// Uses the same keys as assemblyNames, mapped to resources holding debug symbols. Only
        /// some keys appear here; a key absent here just means the assembly is loaded without
        /// symbols.
        /// </summary>
        static readonly Dictionary<string, string> symbolNames = new Dictionary<string, string>();

        /// <summary>
        /// Fills both tables once, before the first use of the class. Dictionary.Add throws on a
        /// duplicate key, so a repeated key here would make type initialization fail, and every
        /// later use of the class would then throw a TypeInitializationException.
        /// </summary>
        static AssemblyLoader()
        {
            // Each assembly entry pairs a key with a resource name formed from a prefix, the key
            // and ".dll.compressed"; a matching symbol entry, where present, ends in
            // ".pdb.compressed". That suffix is what makes LoadStream inflate the data.
            assemblyNames.Add("briririo", "costura.briririo.dll.compressed");
            symbolNames.Add("briririo", "costura.briririo.pdb.compressed");
            assemblyNames.Add("obdevex.autotesttools", "costura.obdevex.autotesttools.dll.compressed");
            symbolNames.Add("obdevex.autotesttools", "costura.obdevex.autotesttools.pdb.compressed");
            assemblyNames.Add("obdevex.common.audiometrychart", "costura.obdevex.common.audiometrychart.dll.compressed");
            symbolNames.Add("obdevex.common.audiometrychart", "costura.obdevex.common.audiometrychart.pdb.compressed");
            assemblyNames.Add("obdevex.common.testrunner", "costura.obdevex.common.testrunner.dll.compressed");
            symbolNames.Add("obdevex.common.testrunner", "costura.obdevex.common.testrunner.pdb.compressed");
            assemblyNames.Add("obdevex.common.tools", "costura.obdevex.common.tools.dll.compressed");
            symbolNames.Add("obdevex.common.tools", "costura.obdevex.common.tools.pdb.compressed");
            assemblyNames.Add("obdevex.common.tools.wpf", "costura.obdevex.common.tools.wpf.dll.compressed");
            symbolNames.Add("obdevex.common.tools.wpf", "costura.obdevex.common.tools.wpf.pdb.compressed");
            assemblyNames.Add("obdevex.domain", "costura.obdevex.domain.dll.compressed");
            symbolNames.Add("obdevex.domain", "costura.obdevex.domain.pdb.compressed");
            assemblyNames.Add("obdevex.errormessages", "costura.obdevex.errormessages.dll.compressed");
            symbolNames.Add("obdevex.errormessages", "costura.obdevex.errormessages.pdb.compressed");
            assemblyNames.Add("obdevex.i18nresources", "costura.obdevex.i18nresources.dll.compressed");
            symbolNames.Add("obdevex.i18nresources", "costura.obdevex.i18nresources.pdb.compressed");
            assemblyNames.Add("obdevex.kiosk.model", "costura.obdevex.kiosk.model.dll.compressed");
            symbolNames.Add("obdevex.kiosk.model", "costura.obdevex.kiosk.model.pdb.compressed");
            assemblyNames.Add("obdevex.mailbox", "costura.obdevex.mailbox.dll.compressed");
            symbolNames.Add("obdevex.mailbox", "costura.obdevex.mailbox.pdb.compressed");
            assemblyNames.Add("obdevex.model.audiometry", "costura.obdevex.model.audiometry.dll.compressed");
            symbolNames.Add("obdevex.model.audiometry", "costura.obdevex.model.audiometry.pdb.compressed");
            assemblyNames.Add("obdevex.model", "costura.obdevex.model.dll.compressed");
            symbolNames.Add("obdevex.model", "costura.obdevex.model.pdb.compressed");
            assemblyNames.Add("obdevex.modules.audiometer", "costura.obdevex.modules.audiometer.dll.compressed");
            symbolNames.Add("obdevex.modules.audiometer", "costura.obdevex.modules.audiometer.pdb.compressed");
            assemblyNames.Add("obdevex.modules.common", "costura.obdevex.modules.common.dll.compressed");
            symbolNames.Add("obdevex.modules.common", "costura.obdevex.modules.common.pdb.compressed");
            assemblyNames.Add("obdevex.modules.kiosk", "costura.obdevex.modules.kiosk.dll.compressed");
            symbolNames.Add("obdevex.modules.kiosk", "costura.obdevex.modules.kiosk.pdb.compressed");
            assemblyNames.Add("obdevex.modules.tympanometer.model", "costura.obdevex.modules.tympanometer.model.dll.compressed");
            symbolNames.Add("obdevex.modules.tympanometer.model", "costura.obdevex.modules.tympanometer.model.pdb.compressed");
            assemblyNames.Add("bralera.azure.beepmailapi.client", "costura.bralera.azure.beepmailapi.client.dll.compressed");
            symbolNames.Add("bralera.azure.beepmailapi.client", "costura.bralera.azure.beepmailapi.client.pdb.compressed");
            assemblyNames.Add("bralera.common.controls", "costura.bralera.common.controls.dll.compressed");
            symbolNames.Add("bralera.common.controls", "costura.bralera.common.controls.pdb.compressed");
            assemblyNames.Add("bralera.common.converters", "costura.bralera.common.converters.dll.compressed");
            symbolNames.Add("bralera.common.converters", "costura.bralera.common.converters.pdb.compressed");
            assemblyNames.Add("bralera.common.licensing", "costura.bralera.common.licensing.dll.compressed");
            symbolNames.Add("bralera.common.licensing", "costura.bralera.common.licensing.pdb.compressed");
            assemblyNames.Add("bralera.common.logging", "costura.bralera.common.logging.dll.compressed");
            symbolNames.Add("bralera.common.logging", "costura.bralera.common.logging.pdb.compressed");
            assemblyNames.Add("bralera.common.services", "costura.bralera.common.services.dll.compressed");
            symbolNames.Add("bralera.common.services", "costura.bralera.common.services.pdb.compressed");
            assemblyNames.Add("bralera.common.tools.prism", "costura.bralera.common.tools.prism.dll.compressed");
            symbolNames.Add("bralera.common.tools.prism", "costura.bralera.common.tools.prism.pdb.compressed");
            assemblyNames.Add("bralera.dataprovider.taldetec", "costura.bralera.dataprovider.taldetec.dll.compressed");
            symbolNames.Add("bralera.dataprovider.taldetec", "costura.bralera.dataprovider.taldetec.pdb.compressed");
            assemblyNames.Add("bralera.dataprovider.commondb", "costura.bralera.dataprovider.commondb.dll.compressed");
            symbolNames.Add("bralera.dataprovider.commondb", "costura.bralera.dataprovider.commondb.pdb.compressed");
            assemblyNames.Add("bralera.dataprovider", "costura.bralera.dataprovider.dll.compressed");
            symbolNames.Add("bralera.dataprovider", "costura.bralera.dataprovider.pdb.compressed");
            assemblyNames.Add("bralera.hardware.audiometer", "costura.bralera.hardware.audiometer.dll.compressed");
            symbolNames.Add("bralera.hardware.audiometer", "costura.bralera.hardware.audiometer.pdb.compressed");
            assemblyNames.Add("bralera.hardware.common", "costura.bralera.hardware.common.dll.compressed");
            symbolNames.Add("bralera.hardware.common", "costura.bralera.hardware.common.pdb.compressed");
            assemblyNames.Add("bralera.modules.licensing", "costura.bralera.modules.licensing.dll.compressed");
            symbolNames.Add("bralera.modules.licensing", "costura.bralera.modules.licensing.pdb.compressed");
            // Entries without a symbol line, like these, are loaded by ReadFromEmbeddedResources
            // from the image alone.
            assemblyNames.Add("antlr.runtime", "costura.antlr.runtime.dll.compressed");
            assemblyNames.Add("antlr3.runtime", "costura.antlr3.runtime.dll.compressed");
            assemblyNames.Add("atlasadapter", "costura.atlasadapter.dll.compressed");
            assemblyNames.Add("atlasdatabase", "costura.atlasdatabase.dll.compressed");
            assemblyNames.Add("atlasinterface", "costura.atlasinterface.dll.compressed");
            assemblyNames.Add("automapper", "costura.automapper.dll.compressed");
            assemblyNames.Add("autoupdater.net", "costura.autoupdater.net.dll.compressed");
            assemblyNames.Add("bouncycastle.crypto", "costura.bouncycastle.crypto.dll.compressed");
            assemblyNames.Add("cdccommunication", "costura.cdccommunication.dll.compressed");
            symbolNames.Add("cdccommunication", "costura.cdccommunication.pdb.compressed");
            assemblyNames.Add("commoncomunications", "costura.commoncomunications.dll.compressed");
            symbolNames.Add("commoncomunications", "costura.commoncomunications.pdb.compressed");
            assemblyNames.Add("commondb", "costura.commondb.dll.compressed");
            assemblyNames.Add("commondbcompatibility", "costura.commondbcompatibility.dll.compressed");
            symbolNames.Add("commondbcompatibility", "costura.commondbcompatibility.pdb.compressed");
            assemblyNames.Add("commondbtools", "costura.commondbtools.dll.compressed");
            symbolNames.Add("commondbtools", "costura.commondbtools.pdb.compressed");
            assemblyNames.Add("commonservicelocator", "costura.commonservicelocator.dll.compressed");
            assemblyNames.Add("commontools", "costura.commontools.dll.compressed");
            assemblyNames.Add("communicationtools", "costura.communicationtools.dll.compressed");
            symbolNames.Add("communicationtools", "costura.communicationtools.pdb.compressed");
            assemblyNames.Add("controlzex", "costura.controlzex.dll.compressed");
            symbolNames.Add("controlzex", "costura.controlzex.pdb.compressed");
            // Satellite resource assemblies are keyed with the culture name in its usual case
            // ahead of the lowercased simple name, which matches the key ReadFromEmbeddedResources
            // builds from CultureInfo.Name. None of these culture-prefixed entries has a symbol
            // entry.
            assemblyNames.Add("cs-CZ.obdevex.i18nresources.resources", "costura.cs-CZ.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("cs-CZ.atlasdatabase.resources", "costura.cs-CZ.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("csvhelper", "costura.csvhelper.dll.compressed");
            assemblyNames.Add("de.obdevex.i18nresources.resources", "costura.de.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("de.microsoft.data.edm.resources", "costura.de.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("de.microsoft.data.odata.resources", "costura.de.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("de.microsoft.data.services.client.resources", "costura.de.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("de.pdfsharp.resources", "costura.de.pdfsharp.resources.dll.compressed");
            assemblyNames.Add("de.system.spatial.resources", "costura.de.system.spatial.resources.dll.compressed");
            assemblyNames.Add("de-DE.atlasdatabase.resources", "costura.de-DE.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("seldavex.hardware.teslaapi", "costura.seldavex.hardware.teslaapi.dll.compressed");
            symbolNames.Add("seldavex.hardware.teslaapi", "costura.seldavex.hardware.teslaapi.pdb.compressed");
            assemblyNames.Add("dotnetprojects.input.toolkit", "costura.dotnetprojects.input.toolkit.dll.compressed");
            symbolNames.Add("dotnetprojects.input.toolkit", "costura.dotnetprojects.input.toolkit.pdb.compressed");
            assemblyNames.Add("el-GR.atlasdatabase.resources", "costura.el-GR.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("en.obdevex.i18nresources.resources", "costura.en.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("en.fluorinefx.resources", "costura.en.fluorinefx.resources.dll.compressed");
            assemblyNames.Add("en.zedgraphcontrol.resources", "costura.en.zedgraphcontrol.resources.dll.compressed");
            assemblyNames.Add("en-GB.obdevex.i18nresources.resources", "costura.en-GB.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("entityframework", "costura.entityframework.dll.compressed");
            assemblyNames.Add("es.obdevex.i18nresources.resources", "costura.es.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("es.microsoft.data.edm.resources", "costura.es.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("es.microsoft.data.odata.resources", "costura.es.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("es.microsoft.data.services.client.resources", "costura.es.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("es.system.spatial.resources", "costura.es.system.spatial.resources.dll.compressed");
            assemblyNames.Add("es-ES.atlasdatabase.resources", "costura.es-ES.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("et.obdevex.i18nresources.resources", "costura.et.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("fi.obdevex.i18nresources.resources", "costura.fi.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("fluorinefx", "costura.fluorinefx.dll.compressed");
            symbolNames.Add("fluorinefx", "costura.fluorinefx.pdb.compressed");
            assemblyNames.Add("fr.obdevex.i18nresources.resources", "costura.fr.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("fr.microsoft.data.edm.resources", "costura.fr.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("fr.microsoft.data.odata.resources", "costura.fr.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("fr.microsoft.data.services.client.resources", "costura.fr.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("fr.system.spatial.resources", "costura.fr.system.spatial.resources.dll.compressed");
            assemblyNames.Add("fr-FR.atlasdatabase.resources", "costura.fr-FR.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("generalhardware", "costura.generalhardware.dll.compressed");
            symbolNames.Add("generalhardware", "costura.generalhardware.pdb.compressed");
            assemblyNames.Add("gongsolutions.wpf.dragdrop", "costura.gongsolutions.wpf.dragdrop.dll.compressed");
            symbolNames.Add("gongsolutions.wpf.dragdrop", "costura.gongsolutions.wpf.dragdrop.pdb.compressed");
            assemblyNames.Add("hardwaretools", "costura.hardwaretools.dll.compressed");
            symbolNames.Add("hardwaretools", "costura.hardwaretools.pdb.compressed");
            assemblyNames.Add("he.obdevex.i18nresources.resources", "costura.he.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("htmlrenderer", "costura.htmlrenderer.dll.compressed");
            symbolNames.Add("htmlrenderer", "costura.htmlrenderer.pdb.compressed");
            assemblyNames.Add("htmlrenderer.pdfsharp", "costura.htmlrenderer.pdfsharp.dll.compressed");
            symbolNames.Add("htmlrenderer.pdfsharp", "costura.htmlrenderer.pdfsharp.pdb.compressed");
            assemblyNames.Add("hu.obdevex.i18nresources.resources", "costura.hu.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("iesi.collections", "costura.iesi.collections.dll.compressed");
            assemblyNames.Add("imcserverwrapper", "costura.imcserverwrapper.dll.compressed");
            assemblyNames.Add("intellilock.licensing", "costura.intellilock.licensing.dll.compressed");
            assemblyNames.Add("interop.himsaimcserverctrllib", "costura.interop.himsaimcserverctrllib.dll.compressed");
            assemblyNames.Add("interop.moduleserver", "costura.interop.moduleserver.dll.compressed");
            assemblyNames.Add("interop.noahversionlib", "costura.interop.noahversionlib.dll.compressed");
            assemblyNames.Add("it.obdevex.i18nresources.resources", "costura.it.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("it.microsoft.data.edm.resources", "costura.it.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("it.microsoft.data.odata.resources", "costura.it.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("it.microsoft.data.services.client.resources", "costura.it.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("it.system.spatial.resources", "costura.it.system.spatial.resources.dll.compressed");
            assemblyNames.Add("it-IT.atlasdatabase.resources", "costura.it-IT.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("ja.obdevex.i18nresources.resources", "costura.ja.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("ja.microsoft.data.edm.resources", "costura.ja.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("ja.microsoft.data.odata.resources", "costura.ja.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("ja.microsoft.data.services.client.resources", "costura.ja.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("ja.system.spatial.resources", "costura.ja.system.spatial.resources.dll.compressed");
            assemblyNames.Add("ja-JP.atlasdatabase.resources", "costura.ja-JP.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("ko.obdevex.i18nresources.resources", "costura.ko.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("ko.microsoft.data.edm.resources", "costura.ko.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("ko.microsoft.data.odata.resources", "costura.ko.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("ko.microsoft.data.services.client.resources", "costura.ko.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("ko.system.spatial.resources", "costura.ko.system.spatial.resources.dll.compressed");
            assemblyNames.Add("ko-KR.atlasdatabase.resources", "costura.ko-KR.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("log4net", "costura.log4net.dll.compressed");
            assemblyNames.Add("lt.obdevex.i18nresources.resources", "costura.lt.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("mahapps.metro", "costura.mahapps.metro.dll.compressed");
            symbolNames.Add("mahapps.metro", "costura.mahapps.metro.pdb.compressed");
            assemblyNames.Add("mailkit", "costura.mailkit.dll.compressed");
            assemblyNames.Add("materialdesigncolors", "costura.materialdesigncolors.dll.compressed");
            symbolNames.Add("materialdesigncolors", "costura.materialdesigncolors.pdb.compressed");
            assemblyNames.Add("materialdesignthemes.wpf", "costura.materialdesignthemes.wpf.dll.compressed");
            symbolNames.Add("materialdesignthemes.wpf", "costura.materialdesignthemes.wpf.pdb.compressed");
            assemblyNames.Add("mathnet.numerics", "costura.mathnet.numerics.dll.compressed");
            assemblyNames.Add("mathnet.spatial", "costura.mathnet.spatial.dll.compressed");
            assemblyNames.Add("microsoft.bcl.asyncinterfaces", "costura.microsoft.bcl.asyncinterfaces.dll.compressed");
            assemblyNames.Add("microsoft.bcl.hashcode", "costura.microsoft.bcl.hashcode.dll.compressed");
            assemblyNames.Add("microsoft.data.edm", "costura.microsoft.data.edm.dll.compressed");
            assemblyNames.Add("microsoft.data.odata", "costura.microsoft.data.odata.dll.compressed");
            assemblyNames.Add("microsoft.data.services.client", "costura.microsoft.data.services.client.dll.compressed");
            assemblyNames.Add("microsoft.extensions.logging.abstractions", "costura.microsoft.extensions.logging.abstractions.dll.compressed");
            assemblyNames.Add("microsoft.owin", "costura.microsoft.owin.dll.compressed");
            assemblyNames.Add("microsoft.owin.filesystems", "costura.microsoft.owin.filesystems.dll.compressed");
            assemblyNames.Add("microsoft.owin.hosting", "costura.microsoft.owin.hosting.dll.compressed");
            assemblyNames.Add("microsoft.owin.staticfiles", "costura.microsoft.owin.staticfiles.dll.compressed");
            assemblyNames.Add("microsoft.xaml.behaviors", "costura.microsoft.xaml.behaviors.dll.compressed");
            symbolNames.Add("microsoft.xaml.behaviors", "costura.microsoft.xaml.behaviors.pdb.compressed");
            assemblyNames.Add("mimekit", "costura.mimekit.dll.compressed");
            assemblyNames.Add("morelinq.portable", "costura.morelinq.portable.dll.compressed");
            assemblyNames.Add("nb-NO.atlasdatabase.resources", "costura.nb-NO.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("newtonsoft.json", "costura.newtonsoft.json.dll.compressed");
            assemblyNames.Add("nhibernate", "costura.nhibernate.dll.compressed");
            assemblyNames.Add("no.obdevex.i18nresources.resources", "costura.no.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("noahdatabasezalnoria", "costura.noahdatabasezalnoria.dll.compressed");
            symbolNames.Add("noahdatabasezalnoria", "costura.noahdatabasezalnoria.pdb.compressed");
            assemblyNames.Add("noahdatabasenext", "costura.noahdatabasenext.dll.compressed");
            symbolNames.Add("noahdatabasenext", "costura.noahdatabasenext.pdb.compressed");
            assemblyNames.Add("notification.wpf", "costura.notification.wpf.dll.compressed");
            assemblyNames.Add("nuggets.printymcprintface", "costura.nuggets.printymcprintface.dll.compressed");
            assemblyNames.Add("owin", "costura.owin.dll.compressed");
            assemblyNames.Add("pdfsharp", "costura.pdfsharp.dll.compressed");
            assemblyNames.Add("pipecomunication", "costura.pipecomunication.dll.compressed");
            symbolNames.Add("pipecomunication", "costura.pipecomunication.pdb.compressed");
            assemblyNames.Add("pl.obdevex.i18nresources.resources", "costura.pl.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("pl-PL.atlasdatabase.resources", "costura.pl-PL.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("prism", "costura.prism.dll.compressed");
            symbolNames.Add("prism", "costura.prism.pdb.compressed");
            assemblyNames.Add("prism.unity.wpf", "costura.prism.unity.wpf.dll.compressed");
            symbolNames.Add("prism.unity.wpf", "costura.prism.unity.wpf.pdb.compressed");
            assemblyNames.Add("prism.wpf", "costura.prism.wpf.dll.compressed");
            symbolNames.Add("prism.wpf", "costura.prism.wpf.pdb.compressed");
            assemblyNames.Add("pt.obdevex.i18nresources.resources", "costura.pt.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("pt-BR.atlasdatabase.resources", "costura.pt-BR.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("remotion.linq", "costura.remotion.linq.dll.compressed");
            assemblyNames.Add("remotion.linq.eagerfetching", "costura.remotion.linq.eagerfetching.dll.compressed");
            assemblyNames.Add("ro.obdevex.i18nresources.resources", "costura.ro.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("ru.obdevex.i18nresources.resources", "costura.ru.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("ru.microsoft.data.edm.resources", "costura.ru.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("ru.microsoft.data.odata.resources", "costura.ru.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("ru.microsoft.data.services.client.resources", "costura.ru.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("ru.system.spatial.resources", "costura.ru.system.spatial.resources.dll.compressed");
            assemblyNames.Add("ru-RU.atlasdatabase.resources", "costura.ru-RU.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("sharpcompress", "costura.sharpcompress.dll.compressed");
            assemblyNames.Add("sl-SI.atlasdatabase.resources", "costura.sl-SI.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("sqlite.codefirst", "costura.sqlite.codefirst.dll.compressed");
            assemblyNames.Add("sr.obdevex.i18nresources.resources", "costura.sr.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("standardcommunication", "costura.standardcommunication.dll.compressed");
            symbolNames.Add("standardcommunication", "costura.standardcommunication.pdb.compressed");
            assemblyNames.Add("sv-SE.atlasdatabase.resources", "costura.sv-SE.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("system.buffers", "costura.system.buffers.dll.compressed");
            assemblyNames.Add("system.data.sqlite", "costura.system.data.sqlite.dll.compressed");
            assemblyNames.Add("system.data.sqlite.ef6", "costura.system.data.sqlite.ef6.dll.compressed");
            assemblyNames.Add("system.data.sqlite.ef6.migrations", "costura.system.data.sqlite.ef6.migrations.dll.compressed");
            assemblyNames.Add("system.linq.dynamic.core", "costura.system.linq.dynamic.core.dll.compressed");
            assemblyNames.Add("system.memory", "costura.system.memory.dll.compressed");
            assemblyNames.Add("system.numerics.vectors", "costura.system.numerics.vectors.dll.compressed");
            assemblyNames.Add("system.reactive", "costura.system.reactive.dll.compressed");
            assemblyNames.Add("system.reactive.linq", "costura.system.reactive.linq.dll.compressed");
            assemblyNames.Add("system.runtime.compilerservices.unsafe", "costura.system.runtime.compilerservices.unsafe.dll.compressed");
            assemblyNames.Add("system.security.accesscontrol", "costura.system.security.accesscontrol.dll.compressed");
            assemblyNames.Add("system.security.principal.windows", "costura.system.security.principal.windows.dll.compressed");
            assemblyNames.Add("system.spatial", "costura.system.spatial.dll.compressed");
            assemblyNames.Add("system.text.encodings.web", "costura.system.text.encodings.web.dll.compressed");
            assemblyNames.Add("system.text.json", "costura.system.text.json.dll.compressed");
            assemblyNames.Add("system.threading.accesscontrol", "costura.system.threading.accesscontrol.dll.compressed");
            assemblyNames.Add("system.threading.tasks.extensions", "costura.system.threading.tasks.extensions.dll.compressed");
            assemblyNames.Add("system.valuetuple", "costura.system.valuetuple.dll.compressed");
            assemblyNames.Add("system.web.razor", "costura.system.web.razor.dll.compressed");
            assemblyNames.Add("system.windows.interactivity", "costura.system.windows.interactivity.dll.compressed");
            assemblyNames.Add("teslaintegration", "costura.teslaintegration.dll.compressed");
            symbolNames.Add("teslaintegration", "costura.teslaintegration.pdb.compressed");
            assemblyNames.Add("th.obdevex.i18nresources.resources", "costura.th.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("themecustomizator", "costura.themecustomizator.dll.compressed");
            symbolNames.Add("themecustomizator", "costura.themecustomizator.pdb.compressed");
            assemblyNames.Add("tr.obdevex.i18nresources.resources", "costura.tr.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("tr-TR.atlasdatabase.resources", "costura.tr-TR.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("tympanometer.legacy", "costura.tympanometer.legacy.dll.compressed");
            symbolNames.Add("tympanometer.legacy", "costura.tympanometer.legacy.pdb.compressed");
            assemblyNames.Add("uk.obdevex.i18nresources.resources", "costura.uk.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("unity.abstractions", "costura.unity.abstractions.dll.compressed");
            symbolNames.Add("unity.abstractions", "costura.unity.abstractions.pdb.compressed");
            assemblyNames.Add("unity.container", "costura.unity.container.dll.compressed");
            symbolNames.Add("unity.container", "costura.unity.container.pdb.compressed");
            assemblyNames.Add("vi.obdevex.i18nresources.resources", "costura.vi.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("wpfrxcontrols", "costura.wpfrxcontrols.dll.compressed");
            symbolNames.Add("wpfrxcontrols", "costura.wpfrxcontrols.pdb.compressed");
            assemblyNames.Add("xceed.wpf.toolkit", "costura.xceed.wpf.toolkit.dll.compressed");
            assemblyNames.Add("xmlhelper", "costura.xmlhelper.dll.compressed");
            symbolNames.Add("xmlhelper", "costura.xmlhelper.pdb.compressed");
            assemblyNames.Add("zedgraphcontrol", "costura.zedgraphcontrol.dll.compressed");
            assemblyNames.Add("zeroconf", "costura.zeroconf.dll.compressed");
            assemblyNames.Add("zh.obdevex.i18nresources.resources", "costura.zh.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("zh-CN.obdevex.i18nresources.resources", "costura.zh-CN.obdevex.i18nresources.resources.dll.compressed");
            assemblyNames.Add("zh-CN.atlasdatabase.resources", "costura.zh-CN.atlasdatabase.resources.dll.compressed");
            assemblyNames.Add("zh-Hans.microsoft.data.edm.resources", "costura.zh-Hans.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("zh-Hans.microsoft.data.odata.resources", "costura.zh-Hans.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("zh-Hans.microsoft.data.services.client.resources", "costura.zh-Hans.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("zh-Hans.system.spatial.resources", "costura.zh-Hans.system.spatial.resources.dll.compressed");
            assemblyNames.Add("zh-Hant.microsoft.data.edm.resources", "costura.zh-Hant.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("zh-Hant.microsoft.data.odata.resources", "costura.zh-Hant.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("zh-Hant.microsoft.data.services.client.resources", "costura.zh-Hant.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("zh-Hant.system.spatial.resources", "costura.zh-Hant.system.spatial.resources.dll.compressed");
        }

        /// <summary>
        /// Turns an assembly's culture into a comparable string. Null becomes the empty string,
        /// which is also what the invariant culture's Name gives, so a neutral assembly with no
        /// culture object and one with the invariant culture compare as equal.
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture is null)
            {
                return "";
            }
            return culture.Name;
        }

        /// <summary>
        /// Searches the assemblies already loaded in the current AppDomain for one with the same
        /// simple name and culture, both compared ignoring case. Returns the first match in
        /// GetAssemblies order, or null. Version and public key token are not compared, so any
        /// loaded assembly with a matching name and culture satisfies the request. This keeps the
        /// handler from loading a second copy of an assembly that is already present.
        /// </summary>
        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            // GetAssemblies returns an array taken at this moment, so an assembly loaded by
            // another thread during the loop is not seen.
            var assemblies = currentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();
                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) && string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }
            // Null sends ResolveAssembly on to the embedded resources.
            return null;
        }

        /// <summary>
        /// Copies source into destination in chunks until Read returns zero, which marks the end of
        /// the stream. A short read causes no problem, because only the count actually read is
        /// written. One 81920-byte buffer is allocated per call and reused for every chunk.
        /// </summary>
        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Opens the named manifest resource from the assembly that contains this code. For a name
        /// ending in ".compressed", the resource is inflated as raw deflate data into a
        /// MemoryStream and that copy is returned. Any other name returns the resource stream
        /// itself, which is null when no such resource exists. The caller owns and disposes
        /// whatever is returned.
        /// </summary>
        static Stream LoadStream(string fullname)
        {
            var thisAssembly = Assembly.GetExecutingAssembly();
            if (fullname.EndsWith(".compressed"))
            {
                // The resource stream and the inflating stream are both disposed when this block
                // exits, including on the return below; only the MemoryStream outlives the block.
                using (var gzipStream = thisAssembly.GetManifestResourceStream(fullname))
                using (var deflateStream = new DeflateStream(gzipStream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    // The whole image is inflated up front, so ReadStream can size its buffer from
                    // the stream's Length, which a deflate stream cannot report.
                    CopyTo(deflateStream, memStream);
                    // Rewinds after the copy, since writing left the position at the end and
                    // ReadStream reads from the current position.
                    memStream.Position = 0;

                    return memStream;
                }
            }

            // Returned for reading as is; its position starts at the beginning of the resource.
            return thisAssembly.GetManifestResourceStream(fullname);
        }

        /// <summary>
        /// Looks up the resource name for a key and opens it. Returns null when the table has no
        /// such key, which callers treat as "not embedded".
        /// </summary>
        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            if (resourceNames.TryGetValue(name, out var resourceName))
            {
                return LoadStream(resourceName);
            }

            // No entry for this key; no resource is touched.
            return null;
        }

        /// <summary>
        /// Reads the stream into a new array sized from stream.Length, starting at the current
        /// position. The stream must therefore support Length and be positioned at its start;
        /// LoadStream's rewind provides this for inflated resources.
        /// </summary>
        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Serves a requested assembly from the resource tables: it builds the lookup key, reads
        /// the image, and loads it from bytes, with symbols when symbolNames holds the same key.
        /// Returns null when assemblyNames has no entry. The image is read fully and its stream
        /// closed before the symbol stream is opened.
        /// </summary>
        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // Table keys are lowercase, so lowercasing here makes the simple-name part of the
            // lookup ignore case.
            var name = requestedAssemblyName.Name.ToLowerInvariant();
            // A neutral request has no culture or a culture with an empty Name, and then the key
            // is just the simple name. Example: "Foo, Culture=neutral" gives "foo".
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                // Example: "Foo.resources, Culture=de-DE" gives "de-DE.foo.resources". The culture
                // name keeps its case, while the simple name has already been lowercased.
                name = string.Format("{0}.{1}", requestedAssemblyName.CultureInfo.Name, name);
            }
            byte[] assemblyData;
            // A using statement accepts a null resource and skips Dispose for it, so the null
            // check inside can return early. Otherwise the using disposes the stream once its
            // bytes are copied into assemblyData.
            using (var stream = LoadStream(assemblyNames, name))
            {
                if (stream is null)
                {
                    // Not embedded; ResolveAssembly records the failure and may try its
                    // retargetable fallback.
                    return null;
                }

                assemblyData = ReadStream(stream);
            }
            // When there is no symbol entry, the stream here is null, which the using again
            // tolerates.
            using (var stream = LoadStream(symbolNames, name))
            {
                if (stream != null)
                {
                    var symbolData = ReadStream(stream);
                    // Loads the image and its symbols together from byte arrays; an assembly
                    // loaded this way has no file location on disk.
                    return Assembly.Load(assemblyData, symbolData);
                }
            }
            // Reached when this key has no symbol entry.
            return Assembly.Load(assemblyData);
        }

        /// <summary>
        /// AssemblyResolve handler; the runtime calls it with the full display name of an assembly
        /// it failed to bind. Returning null tells the runtime that this handler has nothing for
        /// that name. The steps run in a fixed order: the failure cache, the already loaded
        /// assemblies, the embedded resources, and then, for a failure, the cache update and a
        /// retargetable fallback.
        /// </summary>
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            // Checked first, so a name that failed before costs only a lock and a lookup, not a
            // scan of loaded assemblies and the resource tables.
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    // A cached failure is answered with null at once, without parsing the name.
                    return null;
                }
            }

            // Parses the display name; its simple name and culture drive both the loaded-assembly
            // search and the resource key.
            var requestedAssemblyName = new AssemblyName(e.Name);

            // Checked before the embedded resources, so a request for an assembly already in the
            // domain reuses that instance instead of loading another copy from bytes.
            var existing = ReadExistingAssembly(requestedAssemblyName);
            if (existing != null)
            {
                return existing;
            }

            // The static tables are passed in explicitly; the parameters of
            // ReadFromEmbeddedResources share their names with the fields and hide them inside
            // that method.
            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
            // Null here means assemblyNames has no key for this name and culture.
            if (assembly is null)
            {
                lock (nullCacheLock)
                {
                    // The cache entry is written before the fallback below. If Assembly.Load
                    // raises AssemblyResolve again with the same name string, the nested call
                    // returns null at the cache check instead of recursing. Assigning through the
                    // indexer rather than calling Add means two threads failing on the same name
                    // do not throw.
                    nullCache[e.Name] = true;
                }

                // This is an equality test, not a flag test: the fallback runs only when
                // Retargetable is the sole flag set, not when it is combined with other flags.
                if (requestedAssemblyName.Flags == AssemblyNameFlags.Retargetable)
                {
                    // Asks the runtime to bind the name by its normal rules. Assembly.Load throws
                    // when binding fails, and nothing in this handler catches that exception.
                    assembly = Assembly.Load(requestedAssemblyName);
                }
            }

            // Returns the already loaded assembly, the embedded one, the fallback result, or null.
            return assembly;
        }

        /// <summary>
        /// Stays 0 until Attach first runs, then becomes 1. It is an int rather than a bool so that
        /// Interlocked.Exchange can set it atomically.
        /// </summary>
        static int isAttached;

        /// <summary>
        /// Subscribes ResolveAssembly to the current AppDomain's AssemblyResolve event. It has to
        /// run before the first type from an embedded assembly is needed, because the runtime only
        /// consults the handler once it is subscribed. Repeated or concurrent calls subscribe it at
        /// most once.
        /// </summary>
        public static void Attach()
        {
            // Exchange sets the flag to 1 and returns the old value in one atomic step. Of several
            // callers, only the first sees 0 and goes on to subscribe; the rest see 1 and return.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            // Once added, the handler stays on the event; nothing in this class removes it.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
