/*
 * The example plug-in's one entity: a book with a title, an author and a page count, stored in
 * the MySQL database named on its attribute. Its overrides do the work of the library's five
 * persistence calls on the context that the library hands them.
 */
using MetaData.Business.Core;
using Microsoft.EntityFrameworkCore;
using System.Linq.Dynamic.Core;

namespace MetaData.Example.Plugin;

[MetaDataEntity("localhost", "metadata", "metadata", "metadata_example")]
public class Book : EntityBase
{
    public string Title { get; set; }
    public string Author { get; set; }
    public int Pages { get; set; }

    public override EntityBase SaveToDB(DbContext context)
    {
        context.Add(this);
        context.SaveChanges();
        return this;
    }

    public override List<EntityBase> FindByWhere(DbContext context, string predicate)
    {
        return context.Set<Book>().Where(predicate).ToList<EntityBase>();
    }

    public override EntityBase FindById(DbContext context, Guid Id)
    {
        return context.Set<Book>().Find(Id);
    }

    public override EntityBase Modify(DbContext context)
    {
        context.Update(this);
        context.SaveChanges();
        return this;
    }

    public override EntityBase Delete(DbContext context)
    {
        context.Remove(this);
        context.SaveChanges();
        return this;
    }

    public override string ToString() => $"{Title} by {Author}, {Pages} pages ({id})";
}
