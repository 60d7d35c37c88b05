/// <summary>
/// Provides compile-time substitutions for common MSBuild properties.
/// </summary>
/// <remarks>
/// <para>
/// Each property is considered projected in MSBuild from the project that implements/customizes
/// this build task and thus will maintain the casing of the original property declaration,
/// generally in PascalCase.
/// </para>
/// </remarks>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly {
    /// <summary>
    /// Gets the value of the GitCommitId MSBuild property.
    /// </summary>
    internal const string GitCommitId = "16a8a7b57bad5bdaffe873956661669739b04792";

    /// <summary>
    /// Gets the value of the GitCommitDate MSBuild property.
    /// </summary>
    internal static readonly System.DateTime GitCommitDate = new System.DateTime(638512523210000000L, System.DateTimeKind.Utc);

    /// <summary>
    /// Gets the value of the PublicRelease MSBuild property.
    /// </summary>
    internal const bool IsPublicRelease = true;

    /// <summary>
    /// Gets the value of the PrereleaseVersion MSBuild property.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// Gets the value of the Version MSBuild property.
    /// </summary>
    internal const string AssemblyVersion = "1.0.0.0";

    /// <summary>
    /// Gets the value of the InformationalVersion MSBuild property.
    /// </summary>
    internal const string AssemblyInformationalVersion = "1.0.47+16a8a7b57b";

    /// <summary>
    /// Gets the value of the FileVersion MSBuild property.
    /// </summary>
    internal const string AssemblyFileVersion = "1.0.47.5800";

    /// <summary>
    /// Gets the value of the Configuration MSBuild property.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// Gets the value of the Title MSBuild property.
    /// </summary>
    internal const string AssemblyTitle = "WELDEREX.SIOT.Client.Http";

    /// <summary>
    /// Gets the value of the AssemblyName MSBuild property.
    /// </summary>
    internal const string AssemblyName = "WELDEREX.SIOT.Client.Http";

    /// <summary>
    /// Gets the value of the RootNamespace MSBuild property.
    /// </summary>
    internal const string RootNamespace = "WELDEREX.SIOT.Client.Http";
}
