/*
 * Cuts one chosen TIN surface into separate TIN surfaces, one per closed polyline the user picks.
 * The command lists the drawing's TIN surfaces and stops if there are none, then shows a dialog,
 * gathers closed polylines into a shared list, and builds the surfaces. Each new surface is a
 * pasted copy of curTinSurface, clipped to one outline and named from preFixName and startIndex.
 * The static fields carry state from the dialog and the selection step into createSurface, so the
 * steps must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using HDCom;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Tool5
{
    public class SubSurfaceCommands
    {
        /// <summary>
        /// Refilled from the drawing on every run of the command, so it holds only the surfaces
        /// found by the latest run.
        /// </summary>
        public static List<TinSurface> oTinSurfaces = new List<TinSurface>();

        public static TinSurface curTinSurface = null;

        public static string preFixName = "铺排曲面-";
        public static int startIndex = 1;

        public static int selectedIndex = 0;

        /// <summary>
        /// Filled by selectPolyline and read by createSurface; the two share it through this field.
        /// </summary>
        private static List<Polyline> oPolylines = new List<Polyline>();
        
        [CommandMethod("CreateSubSurfaces")]
        public static void CreateSubSurfaces()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            // The count check that follows counts only TIN surfaces, so a drawing holding other
            // surface kinds still stops here.
            oTinSurfaces = getTinSurfaces();

            if (oTinSurfaces.Count == 0)
            {
                ed.WriteMessage("\n当前文档没有曲面");
                return;
            }

            Form1 oForm1 = new Form1();
            DialogResult dr = Autodesk.AutoCAD.ApplicationServices.
                Application.ShowModalDialog(oForm1);

            if(dr != DialogResult.OK)
            {
                return;
            }

            // After a cancelled prompt the list was cleared and nothing added, so the count check
            // below ends the command quietly.
            selectPolyline();
            if(oPolylines.Count == 0)
            {
                return;
            }

            createSurface();
        }
        
        /// <summary>
        /// Reads every surface id in the Civil document inside one transaction, and keeps only
        /// objects that cast to TinSurface.
        /// </summary>
        private static List<TinSurface> getTinSurfaces()
        {
            List<TinSurface> result = new List<TinSurface>();

            ObjectIdCollection oIds = CivilApplication.ActiveDocument.GetSurfaceIds();

            Database db = HostApplicationServices.WorkingDatabase;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {

                foreach (ObjectId id in oIds)
                {
                    TinSurface oTinSurface = trans.GetObject(id,
                        OpenMode.ForRead) as TinSurface;
                    if (oTinSurface != null)
                    {
                        result.Add(oTinSurface);
                    }
                }

                trans.Commit();
            }
            return result;
        }

        private static void selectPolyline()
        {
            // Cleared first so outlines from an earlier run are never reused.
            oPolylines.Clear();

            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            TypedValue[] filList = new TypedValue[1] {
            DotNetARX.AddTypedValue(
            typeof(Polyline)) };
            SelectionFilter filter = new SelectionFilter(filList);

            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "\n选择闭合的PolyLine";
            PromptSelectionResult pRet = ed.GetSelection(pso, filter);

            if (pRet.Status != PromptStatus.OK)
                return;

            ObjectId[] oIds = pRet.Value.GetObjectIds();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId id in oIds)
                {
                    Polyline oPolyline = trans.GetObject(id,
                        OpenMode.ForRead) as Polyline;
                    // Open polylines are dropped without a message, since only a closed outline
                    // can serve as an outer boundary.
                    if (oPolyline != null && oPolyline.Closed)
                    {
                        oPolylines.Add(oPolyline);
                    }
                }

                trans.Commit();
            }
            
        }

        private static void createSurface()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            int polylineCount = oPolylines.Count;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                // Each outline is tried on its own; a failure is told and skips only its number,
                // leaving a gap, and the rest still run.
                for (int i = 0; i < polylineCount; i++)
                {
                    TinSurface oTinSurface = null;
                    try
                    {
                        // Names run from startIndex by outline position: with startIndex 1 and
                        // three outlines, the surfaces are the prefix plus 1, 2 and 3; startIndex
                        // itself is not changed, so a later run starts from the same number.
                        string newSurfaceName = preFixName + Convert.ToString(startIndex + i);
                        ObjectId oTinId = TinSurface.Create(db, newSurfaceName);
                        oTinSurface = trans.GetObject(oTinId,
                            OpenMode.ForWrite) as TinSurface;
                        // The new surface starts empty, so the whole source surface is pasted in
                        // before clipping; curTinSurface is read here but not assigned in this
                        // file.
                        oTinSurface.PasteSurface(curTinSurface.Id);

                        ObjectIdCollection boundIds = new ObjectIdCollection();
                        boundIds.Add(oPolylines[i].ObjectId);
                        // Adding the outline as an outer boundary trims the pasted copy to the
                        // area inside that polyline.
                        oTinSurface.BoundariesDefinition.AddBoundaries(boundIds,
                            1, SurfaceBoundaryType.Outer, true);
                        oTinSurface.Rebuild();

                        ed.WriteMessage("\n创建了曲面：" + newSurfaceName);
                    }
                    catch (System.Exception ex)
                    {
                        // Erases a surface that was created but failed part way, so no half-built
                        // surface stays in the drawing.
                        if (oTinSurface != null) oTinSurface.Erase();
                        ed.WriteMessage("\n创建曲面失败：" + ex.Message);
                    }
                }

                btr.Dispose();
                trans.Commit();
            }
            ed.WriteMessage("\n执行完成！");
        }
    }
}
