/*
 * Runs the two surface commands on a fresh sample drawing, typing the handles to select on console
 * input and answering each modal dialog from a timer. The assertions index the object list by
 * position. The sample always holds the block table, model space, three surfaces and three
 * polylines, in that order, so new objects start at index 8. The dialogs' static fields carry over
 * from one command to the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Civil3D;
using Xunit;

namespace Tool5.Tests;

public class CommandTests
{
    // Runs a command as the host does, with the handles typed and a timer answering its dialog.
    private static string run(Action command, Action<Form> answer, params DBObject[] selected)
    {
        StringWriter output = new();
        // Console output is captured so that the messages a command writes can be asserted.
        Console.SetOut(output);
        Console.SetIn(new StringReader(string.Join(" ", selected.Select(o => o.Handle.ToString("X")))));
        using Timer oTimer = new() { Interval = 50 };
        oTimer.Tick += (sender, e) =>
        {
            // The timer is stopped first so that the dialog is answered only once.
            oTimer.Stop();
            answer(System.Windows.Forms.Application.OpenForms[0]);
        };
        oTimer.Start();
        command();
        return output.ToString();
    }

    private static T find<T>(Form oForm) => oForm.Controls.OfType<T>().First();

    private static Action<Form> accept(string preFix, int start, int surface = 0) => oForm =>
    {
        find<TextBox>(oForm).Text = preFix;
        find<NumericUpDown>(oForm).Value = start;
        // Only Form1 has a combo box, so the surface index is applied there alone.
        oForm.Controls.OfType<ComboBox>().FirstOrDefault()?.SelectedIndex = surface;
        ((Button)oForm.AcceptButton).PerformClick();
    };

    [Fact]
    public void CreateSubSurfacesMakesOneSurfacePerClosedOutlineInSelectionOrder()
    {
        Database db = Host.OpenSampleDrawing();
        Polyline[] oPolylines = [.. db.Objects.OfType<Polyline>()];
        // Index 1 picks 设计地面 at Objects[3], and only the two closed outlines give surfaces, named
        // in the order they were selected.
        run(SubSurfaceCommands.CreateSubSurfaces, accept("子", 5, 1), oPolylines[1], oPolylines[2], oPolylines[0], db.Objects[2]);

        TinSurface[] oCreated = [.. db.Objects.Skip(8).Cast<TinSurface>()];
        Assert.Equal(["子5", "子6"], oCreated.Select(s => s.Name));
        Assert.All(oCreated, s => Assert.Equal([db.Objects[3].Id], s.PastedSurfaceIds));
        Assert.Equal([oPolylines[1].Id, oPolylines[0].Id], oCreated.SelectMany(s => s.BoundariesDefinition.BoundaryIds));
    }

    [Fact]
    public void CreateSubSurfacesStopsWithoutTinSurfaceOrOnCancelAndSkipsATakenName()
    {
        Database db = Host.OpenSampleDrawing();
        Polyline[] oPolylines = [.. db.Objects.OfType<Polyline>()];
        run(SubSurfaceCommands.CreateSubSurfaces, oForm => oForm.Close(), oPolylines);
        Assert.Equal(8, db.Objects.Count);

        GridSurface.Create(db, "子5");
        // Outline 0 meets the taken name 子5 and fails, so outline 1 gets 子6. The failed name is
        // set before Add, so no surface is left behind for it.
        Assert.Contains("创建曲面失败", run(SubSurfaceCommands.CreateSubSurfaces, accept("子", 5), oPolylines));
        Assert.Equal([oPolylines[1].Id], ((TinSurface)db.Objects.Last()).BoundariesDefinition.BoundaryIds);
        Assert.Equal(["子5", "子6"], db.Objects.Skip(8).Cast<Surface>().Select(s => s.Name));

        db.Objects.RemoveAll(o => o is TinSurface);
        // Without a modal dialog no message loop runs, so the timer never fires and opened stays
        // false.
        bool opened = false;
        Assert.Contains("当前文档没有曲面", run(SubSurfaceCommands.CreateSubSurfaces, oForm => { opened = true; oForm.Close(); }));
        Assert.False(opened);
    }

    [Fact]
    public void RenameSurfacesNamesSurfacesInSelectionOrderAndCarriesTheCounterOn()
    {
        Database db = Host.OpenSampleDrawing();
        // The grid surface comes first and the polyline takes no number, so R-1 goes to Objects[4]
        // and R-2 to Objects[2].
        run(SurfaceRenamer.RenameSurfaces, accept("R-", 1), db.Objects[4], db.Objects[5], db.Objects[2]);

        Assert.Equal(["R-2", "设计地面", "R-1"], db.Objects.Skip(2).Take(3).Cast<Surface>().Select(s => s.Name));
        decimal shown = 0;
        run(SurfaceRenamer.RenameSurfaces, oForm => { shown = find<NumericUpDown>(oForm).Value; oForm.Close(); });
        Assert.Equal(3, shown);
    }

    [Fact]
    public void RenameSurfacesReportsATakenNameAndSkipsItsNumber()
    {
        Database db = Host.OpenSampleDrawing();
        // Removing indices 3 to 7 leaves only 原始地面, at Objects[2], and the new R-1 lands at
        // Objects[3].
        db.Objects.RemoveRange(3, 5);
        TinSurface.Create(db, "R-1");
        // 原始地面 cannot take R-1, but the counter still moves on, so Objects[3] becomes R-2 and the
        // next start is 3.
        Assert.Contains("曲面重命名失败", run(SurfaceRenamer.RenameSurfaces, accept("R-", 1), db.Objects[2], db.Objects[3]));

        Assert.Equal(["原始地面", "R-2"], db.Objects.Skip(2).Cast<Surface>().Select(s => s.Name));
        Assert.Equal(3, SurfaceRenamer.startIndex);
    }
}
