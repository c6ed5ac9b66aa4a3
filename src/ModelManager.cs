/*
 * Keeps a process-wide table, guarded by a lock, from simple type name to entity type.
 * ScanAssembly fills it and GetNewEntity reads it to create instances.
 */
using System;
using System.Collections;

namespace MetaData.Business.Core;

/// <summary>
/// EntityModels的数据管理者
/// </summary>
internal class ModelManager
{
    private static Hashtable EntityModels = new Hashtable();

    internal static void RegisterModel(Type type)
    {
        lock (EntityModels)
        {
            // Keyed by Type.Name, so the first type registered under a name wins. Each new
            // registration also points MetaDataContext.EntityAssembly at its own assembly.
            if (!EntityModels.ContainsKey(type.Name) && type.Name != "DefaultEntity")
            {
                DBContextBase.MetaDataContext.EntityAssembly = type.Assembly;
                EntityModels.Add(type.Name, type);
            }
        }
    }

    internal static bool ObtainNewEntity(string EntityName, out EntityBase entity)
    {
        lock (EntityModels)
        {
            entity = null;
            if (EntityModels.ContainsKey(EntityName))
            {
                Type type = EntityModels[EntityName] as Type;
                // Needs a public parameterless constructor; a type not deriving from EntityBase
                // gives null, so the method returns false.
                entity = Activator.CreateInstance(type) as EntityBase;
            }
                    
            return entity != null;
        }
    }
}
