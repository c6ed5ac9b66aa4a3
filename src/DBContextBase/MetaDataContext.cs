/*
 * EF Core context that connects to MySQL with the string given per instance and builds its model
 * from every EntityBase subclass in the static EntityAssembly.
 */
using Microsoft.EntityFrameworkCore;
using System.Reflection;

namespace MetaData.Business.Core.DBContextBase;

/// <summary>
/// 预生成的数据对象 多数据库操作
/// </summary>
internal class MetaDataContext : DbContext
{
    internal static Assembly EntityAssembly { get; set; }

    public MetaDataContext(string ConnectionString)
    {
        this.ConnectionString = ConnectionString;
    }

    string ConnectionString { get; set; }

    internal ModelBuilder Builder { get; private set; }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        base.OnConfiguring(optionsBuilder);
        optionsBuilder.UseMySQL(ConnectionString);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // EF Core caches the model per context type after first use, so EntityAssembly must be set
        // before any context is first used.
        modelBuilder.RegisterAllEntities<EntityBase>(EntityAssembly);
        base.OnModelCreating(modelBuilder);
    }
}
