/*
 * One test a job of the library, made through its public calls as a caller makes them, with the
 * example plug-in's dll as the entity source. All tests sit in one class, so xunit runs them one
 * after another: they share the one database that Initialize drops.
 */
using MetaData.Business.Core;
using Xunit;

namespace MetaData.Business.Core.Tests;

/// <summary>
/// Tests rely on the static constructor having registered the plug-in before any of them calls
/// GetNewEntity, and each test that needs an empty table calls Initialize itself first.
/// </summary>
public class BusinessForObjectExtensionTests
{
    /// <summary>
    /// Runs once, before the first test object is created, so every test finds the plug-in's Book
    /// registered under its name.
    /// </summary>
    static BusinessForObjectExtensionTests()
    {
        new object().ScanAssembly(Path.Combine(AppContext.BaseDirectory, "MetaData.Example.Plugin.dll"));
    }

    /// <summary>
    /// Builds an unsaved Book with a fixed author, so only the title and page count differ between
    /// tests.
    /// </summary>
    static EntityBase NewBook(string title, int pages)
    {
        return new object().GetNewEntity("Book").SetValue("Title", title).SetValue("Author", "A. Writer")
            .SetValue("Pages", pages);
    }

    /// <summary>
    /// Returns the instance that was saved, whose id the later FindById and FindByWhere checks
    /// compare against.
    /// </summary>
    static EntityBase SavedBook(string title, int pages)
    {
        var book = NewBook(title, pages);
        book.Save();
        return book;
    }

    [Fact]
    public void GetNewEntity_GivesThePlugInsTypeForARegisteredName_AndADefaultEntityOtherwise()
    {
        var book = new object().GetNewEntity("Book");
        Assert.Equal("MetaData.Example.Plugin.Book", book.GetType().FullName);
        Assert.IsType<DefaultEntity>(new object().GetNewEntity("NoSuchEntity"));
    }

    [Fact]
    public void SetValue_SetsByExactName_IgnoresAnUnknownOne_AndReturnsTheEntity()
    {
        var book = new object().GetNewEntity("Book");
        Assert.Same(book, book.SetValue("Title", "Dune"));
        // The lowercase name matches no property, so the call leaves Title at Dune and does not
        // throw.
        book.SetValue("title", "Emma");
        Assert.Equal("Dune", ((dynamic)book).Title);
    }

    [Fact]
    public void Initialize_ThenSave_ThenFindById_GivesTheSavedValuesBack()
    {
        var book = NewBook("Dune", 412);
        book.Initialize();
        Assert.Same(book, book.Save());

        // A fresh Book from GetNewEntity only serves as a handle for the lookup, and the row comes
        // back as a separate instance.
        dynamic found = new object().GetNewEntity("Book").FindById(book.id);
        Assert.NotSame(book, found);
        Assert.Equal("Dune", found.Title);
        Assert.Equal("A. Writer", found.Author);
        Assert.Equal(412, found.Pages);
    }

    [Fact]
    public void Initialize_ThroughAnAttributeGivenByNamedArguments_DropsThatDatabase()
    {
        new object().GetNewEntity("Book").Initialize();
        var book = SavedBook("Dune", 412);

        // Dropping the database through the subclass also clears the row saved as Book, which
        // shows that both attribute forms name the same database.
        new NamedPartsBook().Initialize();
        Assert.Null(new object().GetNewEntity("Book").FindById(book.id));
    }

    [Fact]
    public void FindByWhere_ReturnsOnlyTheMatchingRows()
    {
        new object().GetNewEntity("Book").Initialize();
        SavedBook("Dune", 412);
        var emma = SavedBook("Emma", 474);

        // Of the 412 and 474 page books, only Emma passes the predicate, and Assert.Single fails
        // if rows from earlier tests remain, which is why Initialize runs first.
        var found = new object().GetNewEntity("Book").FindByWhere("Pages > 450");
        Assert.Equal(emma.id, Assert.Single(found).id);
    }

    [Fact]
    public void Modify_PersistsAChangedValue()
    {
        new object().GetNewEntity("Book").Initialize();
        var book = SavedBook("Dune", 412);

        book.SetValue("Pages", 896).Modify();
        dynamic found = new object().GetNewEntity("Book").FindById(book.id);
        Assert.Equal(896, found.Pages);
    }

    [Fact]
    public void Delete_RemovesTheRow()
    {
        new object().GetNewEntity("Book").Initialize();
        var book = SavedBook("Dune", 412);
        var kept = SavedBook("Emma", 474);

        book.Delete();
        Assert.Null(new object().GetNewEntity("Book").FindById(book.id));
        // The second lookup checks that the delete removed only its own row.
        Assert.NotNull(new object().GetNewEntity("Book").FindById(kept.id));
    }

    [Fact]
    public void AnUnknownNamesEntity_ReturnsNullFromEveryOperation()
    {
        var entity = new object().GetNewEntity("NoSuchEntity");
        Assert.Null(entity.Save());
        Assert.Null(entity.FindById(Guid.NewGuid()));
        // An unknown entity gives null here, not an empty list.
        Assert.Null(entity.FindByWhere("true"));
        Assert.Null(entity.Modify());
        Assert.Null(entity.Delete());
    }
}

// The example's book under the same database, named by the attribute's properties instead of its constructor.
[MetaDataEntity(Server = "localhost", UserID = "metadata", Password = "metadata", Database = "metadata_example")]
public class NamedPartsBook : MetaData.Example.Plugin.Book
{
}
