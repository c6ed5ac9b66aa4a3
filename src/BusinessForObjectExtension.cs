/*
 * Public entry points for the metadata system. ScanAssembly loads a plug-in assembly and registers
 * its tagged types with ModelManager, GetNewEntity creates instances by type name, and the
 * EntityBase extensions wrap each persistence call. Every database extension opens a new
 * MetaDataContext from the entity's own connection string, hands it to the entity's overridden
 * method, and disposes it before returning, so no tracked state survives between calls.
 * ScanAssembly must run before GetNewEntity can return anything other than a DefaultEntity.
 */
using MetaData.Business.Core.DBContextBase;
using Microsoft.EntityFrameworkCore;
using System.Reflection;

namespace MetaData.Business.Core;

/// <summary>
/// Entities数据模型
///     1.元数据表类型对象
///     2.元数据信息Hashtable(MetaData/QueryObject{服务关键字})
///     3.服务数据对象(xxx.sta/QueryTaskXX.services)
/// </summary>
public static class BusinessForObjectExtension
{
    /// <summary>
    /// 数据库注册Entities--由对象调用 (用户委托)
    /// </summary>
    /// <typeparam name="BaseType"></typeparam>
    /// <param name="modelBuilder"></param>
    /// <param name="assemblies"></param>
    internal static void RegisterAllEntities<BaseType>(this ModelBuilder modelBuilder,
        params Assembly[] assemblies)
    {
        // Only exported, public, concrete classes assignable to BaseType become entity types, so
        // abstract bases such as EntityBase itself are skipped.
        var types = assemblies.SelectMany(a => a.GetExportedTypes())
            .Where(c => c.IsClass && !c.IsAbstract && c.IsPublic && typeof(BaseType).IsAssignableFrom(c));

        foreach (var type in types)
            modelBuilder.Entity(type);
    }
    /// <summary>
    /// 数据库初始化注册Entities (System调用)
    /// </summary>
    /// <param name="obj">临时的对象 用于扩展方法</param>
    /// <param name="AssemblyPath"></param>
    public static object ScanAssembly(this object obj,string AssemblyPath)
    {
        byte[] bytes = null;
        // The file is copied into memory and the assembly is loaded from those bytes, so the file
        // handle is released when this block ends.
        using (FileStream fs = new FileStream(AssemblyPath, FileMode.Open))
        {
            bytes = new Byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);
        }
        Assembly assembly = Assembly.Load(bytes);
        var list = assembly.GetTypes().ToList();

        // GetTypes includes non-public and abstract types, and any type carrying the attribute is
        // registered, whether or not it derives from EntityBase.
        list.ForEach(t =>
        {
            var ea = t.GetCustomAttribute<MetaDataEntityAttribute>();

            if(ea != null)
                ModelManager.RegisterModel(t);
        });

        // Returns the shared static object, not the loaded assembly or the obj it was called on.
        return temp_obj;
    }

    private static object temp_obj = new object();
    
    /// <summary>
    /// 获得新的entity
    /// </summary>
    /// <returns></returns>
    public static EntityBase GetNewEntity(this object obj,string EntityName)
    {
        // An unknown name, or a registered type that is not an EntityBase, yields a DefaultEntity
        // whose operations all return null.
        return ModelManager.ObtainNewEntity(EntityName, out EntityBase entity) 
            ?  entity
            :new DefaultEntity();
    }
    /// <summary>
    /// Linq到实体表的where方法
    /// </summary>
    /// <param name="entity">EntityBase实体</param>
    /// <param name="predicate">筛选方法(用Linq方式组织 数据库与代码统一)</param>
    /// <returns></returns>
    public static List<EntityBase> FindByWhere(this EntityBase entity,string predicate)
    {
        List<EntityBase> entities = null;
        using(var context = new MetaDataContext(entity.GetConnectionString))
        {
            // Resolves to the abstract instance method with the same name, since instance members
            // take precedence over extension methods.
            entities = entity.FindByWhere(context, predicate);
        }
        return entities;
    }
    
    /// <summary>
    /// 修改entity 如果这个entity的Pk是存在的 则为修改
    /// </summary>
    /// <param name="entity">EntityBase实体</param>
    /// <returns></returns>
    public static EntityBase Modify(this EntityBase entity)
    {
        EntityBase result = null;
        using (var context = new MetaDataContext(entity.GetConnectionString))
        {
            result = entity.Modify(context);
        }
        return result;
    }
    
    /// <summary>
    /// 删除entity
    /// </summary>
    /// <param name="entity">EntityBase实体</param>
    /// <returns></returns>
    public static EntityBase Delete(this EntityBase entity)
    {
        EntityBase result = null;
        using (var context = new MetaDataContext(entity.GetConnectionString))
        {
            result = entity.Delete(context);
        }
        return result;
    }

    public static EntityBase FindById(this EntityBase entity,Guid Id)
    {
        EntityBase result = null;
        using (var context = new MetaDataContext(entity.GetConnectionString))
        {
            result = entity.FindById(context, Id);
        }
        return result;
    }
    
    /// <summary>
    /// Entity设置属性
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="FieldName"></param>
    /// <param name="FieldValue"></param>
    /// <returns></returns>
    public static EntityBase SetValue(this EntityBase entity, string FieldName, object FieldValue)
    {
        // Inside this assembly the internal instance SetValue with the same parameters is chosen
        // over this extension, so the call does not recurse; returning the entity lets calls be
        // chained.
        entity.SetValue(FieldName, FieldValue);
        return entity;
    }
    /// <summary>
    /// 数据库操作区域
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    public static EntityBase Save(this EntityBase entity)
    {
        EntityBase result = null;
        using (var context = new MetaDataContext(entity.GetConnectionString))
        {
            result = entity.SaveToDB(context);
        }
        return result;
    }
    /// <summary>
    /// 数据初始化
    /// </summary>
    /// <param name="entity"></param>
    public static void Initialize(this EntityBase entity)
    {
        using(var context = new MetaDataContext(entity.GetConnectionString))
        {
            // Drops the whole database named in the connection string and recreates the schema for
            // every EntityBase type in MetaDataContext.EntityAssembly, not just this entity's
            // table, so all existing rows are lost.
            context.Database.EnsureDeleted();
            context.Database.EnsureCreated();
        }
    }
}

/// <summary>
/// 用于生成默认的对象
/// </summary>
public class DefaultEntity : EntityBase
{
    /// <summary>
    /// Every override returns null without touching a database; this is the result of a failed
    /// GetNewEntity lookup.
    /// </summary>
    public override EntityBase Delete(DbContext context)
    {
        return null;
    }

    public override EntityBase FindById(DbContext context, Guid Id)
    {
        return null;
    }

    public override List<EntityBase> FindByWhere(DbContext context, string predicate)
    {
        return null;
    }

    public override EntityBase Modify(DbContext context)
    {
        return null;
    }

    public override EntityBase SaveToDB(DbContext context)
    {
        return null;
    }
}
