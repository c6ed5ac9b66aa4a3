/*
 * Declares one operation that takes an entity as a plain object and returns a bool.
 */
namespace MetaData.Business.Core;

/// <summary>
/// 提供后续对元数据表进行反射
/// </summary>
public interface IService
{
    bool AddEntity(object entity);
}
