/*
 * Finds the concrete CustomFunction subclasses in an assembly file next to the executing assembly,
 * indexes them by lower-case type name and creates a fresh instance on each lookup. Loading is
 * lazy: the name, list and lookup methods first load a default file when no name is set, while
 * SetFileName loads at once. Functions that take their arguments as opaque strings are also listed
 * by name, split by whether they take at most one argument. A load failure is kept as text instead
 * of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CalcEnginePlus;

/// <summary>
/// Loads the custom functions from an add-on assembly next to the executing assembly.
/// </summary>
internal sealed class CustomFunctionLoader
{
    private Assembly functionAssembly;
    private Dictionary<string, Type> functionTypes;
    private List<string> singleArgOpaqueNames;
    private List<string> multiArgOpaqueNames;
    private string fileName = string.Empty;
    private string loadError = string.Empty;

    internal CustomFunctionLoader()
    {
    }

    internal string GetFileName()
    {
        EnsureLoaded();
        return fileName;
    }

    internal void SetFileName(string name)
    {
        LoadFunctions(name);
    }

    private void LoadFunctions(string name)
    {
        fileName = name;
        loadError = string.Empty;
        singleArgOpaqueNames = new List<string>();
        multiArgOpaqueNames = new List<string>();
        // With an empty name the opaque lists stay empty and fileName is empty, so the next
        // EnsureLoaded call loads the default file.
        if (string.IsNullOrEmpty(name))
            return;

        string path;
        try
        {
            // Forward slashes in the CodeBase text become backslashes before the separator and the
            // file name are appended.
            path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName(false).CodeBase)
                       .Replace(ResourceStrings.io(1746006501), string.Empty)
                       .Replace('/', '\\')
                   + ResourceStrings.io(1746006416) + fileName;
            // A missing file returns quietly only for the default name; any other name goes on to
            // LoadFrom, whose failure is recorded in loadError.
            if (!File.Exists(path) && name == ResourceStrings.io(1746006408))
                return;

            functionAssembly = Assembly.LoadFrom(path);
        }
        catch (Exception ex)
        {
            functionAssembly = null;
            loadError = ex.Message;
            return;
        }

        functionTypes = new Dictionary<string, Type>();
        Type[] types = functionAssembly.GetTypes();
        Type baseType = typeof(CustomFunction);
        foreach (Type type in types)
        {
            // Abstract subclasses are skipped because Activator.CreateInstance cannot create them.
            if (type.IsSubclassOf(baseType) && !type.IsAbstract)
            {
                // Keys are lower case, so a later type whose name differs only in case replaces
                // the earlier entry.
                functionTypes[type.Name.ToLower()] = type;
                // One instance per type is created here only to read TreatArgsAsOpaqueStrings and
                // MaxArgs.
                CustomFunction function = Activator.CreateInstance(type) as CustomFunction;
                if (function.TreatArgsAsOpaqueStrings)
                {
                    // A MaxArgs of 0 or 1 counts as single-argument.
                    if (function.MaxArgs <= 1L)
                        singleArgOpaqueNames.Add(type.Name.ToLower());
                    else
                        multiArgOpaqueNames.Add(type.Name.ToLower());
                }
            }
        }
    }

    internal bool HasLoadError()
    {
        // This method does not call EnsureLoaded, so it reports no error until some other call has
        // triggered a load.
        return loadError != string.Empty;
    }

    internal string GetLoadError()
    {
        return loadError;
    }

    internal List<string> GetSingleArgOpaqueNames()
    {
        EnsureLoaded();
        return singleArgOpaqueNames;
    }

    internal List<string> GetMultiArgOpaqueNames()
    {
        EnsureLoaded();
        return multiArgOpaqueNames;
    }

    internal CustomFunction FindFunction(string name)
    {
        EnsureLoaded();
        if (functionTypes == null)
            return null;

        string key = name.ToLower();
        // Each call creates a new instance, so two lookups of the same name never share one
        // object.
        if (functionTypes.ContainsKey(key))
            return Activator.CreateInstance(functionTypes[key]) as CustomFunction;

        return null;
    }

    private void EnsureLoaded()
    {
        // Only a null or empty fileName starts a load, so after a failed load of a non-empty name
        // there is no retry.
        if (string.IsNullOrEmpty(fileName))
            LoadFunctions(ResourceStrings.io(1746006408));
    }
}
