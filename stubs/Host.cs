// Stand-in for the Civil 3D program: loads a plug-in, opens a sample drawing and runs typed commands.
using System;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;

namespace Civil3D;

public static class Host
{
    public static void Main(string[] args)
    {
        var commands = Assembly.LoadFrom(args[0]).GetTypes().SelectMany(t => t.GetMethods())
            .Where(m => m.GetCustomAttribute<CommandMethodAttribute>() != null)
            .ToDictionary(m => m.GetCustomAttribute<CommandMethodAttribute>().GlobalName, StringComparer.OrdinalIgnoreCase);
        Database db = OpenSampleDrawing();
        listDrawing(db);
        for (Console.Write("\n命令: "); Console.ReadLine()?.Trim() is string name; Console.Write("\n命令: "))
        {
            if (commands.TryGetValue(name, out MethodInfo command))
            {
                // Commands are invoked with no instance, so only static methods can run, unlike
                // AutoCAD, which creates an instance of the class for a non-static command method.
                command.Invoke(null, null);
                listDrawing(db);
            }
            else
            {
                Console.WriteLine("未知命令：" + name);
            }
        }
    }

    // The active drawing becomes one with TIN surfaces 原始地面 and 设计地面, a grid surface, two closed polylines and one open.
    public static Database OpenSampleDrawing()
    {
        Database db = new();
        TinSurface.Create(db, "原始地面");
        TinSurface.Create(db, "设计地面");
        GridSurface.Create(db, "网格曲面");
        foreach (bool closed in new[] { true, true, false })
        {
            db.Objects.OfType<BlockTableRecord>().First().AppendEntity(new Polyline { Closed = closed });
        }
        Application.DocumentManager.MdiActiveDocument = new() { Database = db };
        return db;
    }

    private static void listDrawing(Database db)
    {
        Console.WriteLine();
        foreach (Entity oEntity in db.Objects.OfType<Entity>())
        {
            Console.WriteLine("{0:X}\t{1}\t{2}{3}", oEntity.Handle, oEntity.GetType().Name, (oEntity as Surface)?.Name, oEntity is TinSurface oTinSurface
                ? "\t粘贴：" + string.Join(",", oTinSurface.PastedSurfaceIds.Select(id => ((Surface)id.Object).Name))
                + "\t边界：" + string.Join(",", oTinSurface.BoundariesDefinition.BoundaryIds.Select(id => id.Object.Handle.ToString("X")))
                : "");
        }
    }
}
