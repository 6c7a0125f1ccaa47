/*
 * Finds action classes by reflection across all loaded assemblies and builds a JSON catalogue of
 * input and output schemas for those whose name was requested. Each match is instantiated, its
 * name is resolved, and its Definition is filled in when it derives directly from BaseAction<T>.
 * The name is then added to finalTypes and an entry is added under "Actions".
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYBEVO.Plugins.Actions
{
    public static class ActionSchemaBuilder
    {
        public static JObject BuildActionSchemaAndAllowedTypes(List<string> requestedTypes, out List<string> finalTypes)
        {
            var jArr = new JArray();
            finalTypes = new List<string>();

            // A candidate must implement both IAction and IHasSchema, be concrete, and have a
            // public parameterless constructor. An assembly whose GetTypes throws contributes no
            // types instead of aborting the scan.
            foreach (var t in AppDomain.CurrentDomain.GetAssemblies()
                                        .SelectMany(a =>
                                        {
                                            try { return a.GetTypes(); }
                                            catch { return Array.Empty<Type>(); }
                                        })
                                        .Where(t => typeof(IAction).IsAssignableFrom(t) &&
                                                    typeof(IHasSchema).IsAssignableFrom(t) &&
                                                    !t.IsAbstract &&
                                                    t.GetConstructor(Type.EmptyTypes) != null))
            {
                // If handling one type throws, the exception is swallowed and the loop moves on to
                // the next type.
                try
                {
                    if (Activator.CreateInstance(t) is not IHasSchema schemaInstance)
                        continue;

                    // The name comes from a public AgentType property when it is present and
                    // non-null, and otherwise from the class name. Matching against requestedTypes
                    // is exact and case-sensitive.
                    string actionType =
                        t.GetProperty("AgentType")?.GetValue(schemaInstance)?.ToString() ?? t.Name;

                    if (!requestedTypes.Contains(actionType))
                        continue;

                    // Only the immediate base class is checked, so a class that reaches
                    // BaseAction<T> through an intermediate class gets no Definition. The new T
                    // instance is set before InputSchema and OutputSchema are read below.
                    var baseT = t.BaseType;
                    if (baseT != null &&
                        baseT.IsGenericType &&
                        baseT.GetGenericTypeDefinition() == typeof(BaseAction<>))
                    {
                        var defType = baseT.GetGenericArguments()[0];
                        object? defInstance = Activator.CreateInstance(defType);
                        baseT.GetProperty("Definition")?.SetValue(schemaInstance, defInstance);
                    }

                    finalTypes.Add(actionType);

                    var item = new JObject
                    {
                        ["Type"] = actionType,
                        ["ClrType"] = t.FullName,
                        ["InputSchema"] = schemaInstance.InputSchema,
                        ["OutputSchema"] = schemaInstance.OutputSchema
                    };

                    jArr.Add(item);
                }
                catch
                {
                }
            }

            return new JObject { ["Actions"] = jArr };
        }
    }
}
