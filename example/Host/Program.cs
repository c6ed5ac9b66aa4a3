/*
 * Console host for the example: loads the plug-in dll by path, then runs every call of the
 * library on its entities by name and prints what each call returned. It names no plug-in type.
 */
using MetaData.Business.Core;

var plugin = Path.Combine(AppContext.BaseDirectory, "MetaData.Example.Plugin.dll");
new object().ScanAssembly(plugin);
Console.WriteLine($"scanned {plugin}");

var first = new object().GetNewEntity("Book")
    .SetValue("Title", "Dune").SetValue("Author", "Frank Herbert").SetValue("Pages", 412);
first.Initialize();
Console.WriteLine("initialized the database");

Console.WriteLine($"saved: {first.Save()}");
var second = new object().GetNewEntity("Book")
    .SetValue("Title", "Emma").SetValue("Author", "Jane Austen").SetValue("Pages", 474);
Console.WriteLine($"saved: {second.Save()}");

Console.WriteLine($"found by id: {new object().GetNewEntity("Book").FindById(first.id)}");
foreach (var book in new object().GetNewEntity("Book").FindByWhere("Pages > 450"))
    Console.WriteLine($"where Pages > 450: {book}");

Console.WriteLine($"modified: {first.SetValue("Pages", 896).Modify()}");
Console.WriteLine($"found after modify: {new object().GetNewEntity("Book").FindById(first.id)}");

Console.WriteLine($"deleted: {second.Delete()}");
Console.WriteLine($"rows left: {new object().GetNewEntity("Book").FindByWhere("true").Count}");

Console.WriteLine($"unknown name gives: {new object().GetNewEntity("NoSuchEntity").GetType().Name}");
