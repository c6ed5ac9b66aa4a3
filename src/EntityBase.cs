/*
 * Base for every metadata entity. It fixes the shared columns (a Guid key, a validity flag and an
 * update time), declares the per-entity persistence operations that the extension methods call
 * with a fresh context, and offers field access by property name through reflection. The
 * constructor caches the concrete type's public properties and its MetaDataEntityAttribute for
 * later use.
 */
using MetaData.Business.Core.DBContextBase;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;

namespace MetaData.Business.Core;

/// <summary>
/// 元数据实体
/// </summary>
public abstract class EntityBase
{
    private List<PropertyInfo> Properties = null;
    private MetaDataEntityAttribute Flag = null;
    /// <summary>
    /// 增加/修改实体 (配套操作)
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public abstract EntityBase SaveToDB(DbContext context);

    /// <summary>
    /// 用于linq操作
    /// </summary>
    /// <param name="context"></param>
    /// <param name="predicate"></param>
    /// <returns></returns>
    public abstract List<EntityBase> FindByWhere(DbContext context, string predicate);

    /// <summary>
    /// 根据Id查找
    /// </summary>
    /// <param name="context"></param>
    /// <param name="Id"></param>
    /// <returns></returns>
    public abstract EntityBase FindById(DbContext context, Guid Id);

    /// <summary>
    /// 删除实体
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public abstract EntityBase Delete(DbContext context);

    /// <summary>
    /// 修改实体
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public abstract EntityBase Modify(DbContext context);

    [Key]
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [CommentAttribute("序号")]
    public Guid id { get; set; }

    [Required]
    public bool isvalid { get; set; } = true;

    /// <summary>
    /// Set to local time when the object is constructed, not when it is saved.
    /// </summary>
    [Required]
    public DateTime updatetime { get; set; } = DateTime.Now;

    public EntityBase() 
    {
        Properties = GetType().GetProperties().ToList();
        // Null when the concrete type has no attribute, in which case GetConnectionString gives null.
        Flag = GetType().GetCustomAttribute<MetaDataEntityAttribute>();
        var built = Flag?.BuildConnectionString();
        if (!string.IsNullOrEmpty(built))
            Flag.ConnectionString = built;
    }

    internal string GetConnectionString => Flag?.ConnectionString;

    internal void SetValue(string FieldName, object FieldValue)
    {
        // Matches the property name exactly, including case, and ignores unknown names; a value of
        // the wrong type makes PropertyInfo.SetValue throw.
        var tempProp = Properties.Where(p => p.Name == FieldName).FirstOrDefault();
        if(tempProp != null)
            tempProp.SetValue(this,FieldValue);
    }

    /// <summary>
    /// An unknown name returns a fresh object rather than null.
    /// </summary>
    internal object GetValue(string FieldName)
    { 
        var tempProp = Properties.Where(p => p.Name == FieldName).FirstOrDefault();
        if (tempProp != null)
            return tempProp.GetValue(this);
        else
            return new object();
    }
}
