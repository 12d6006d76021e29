/*
 * Renames the surfaces the user selects to a numbered sequence after a dialog confirms. Only
 * objects that are Civil surfaces get a number; other picked entities are passed over. Each rename
 * triggers a rebuild of that surface and prints the old and new name. The prefix and counter here
 * are separate static fields from those of the sub-surface command.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;

namespace Tool5
{
    public class SurfaceRenamer
    {
        public static Autodesk.Civil.DatabaseServices.TinSurface curTinSurface = null;
        
        public static string preFixName = "铺排曲面-";
        public static int startIndex = 1;

        [CommandMethod("RenameSurfaces")]
        public static void RenameSurfaces()
        {
            ObjectIdCollection oIds = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds();

            // Stops before showing the dialog when the document has no surfaces at all.
            if (oIds.Count == 0) return;

            Form2 oForm2 = new Form2();
            System.Windows.Forms.DialogResult dr = Application.ShowModalDialog(oForm2);

            if (dr != System.Windows.Forms.DialogResult.OK) return;

            Database db = HostApplicationServices.WorkingDatabase;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed =doc.Editor;

            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.MessageForAdding = "\n选择曲面";
            // No selection filter is used, so anything may be picked; the type test below does the
            // sorting.
            PromptSelectionResult pRet = ed.GetSelection(pso);

            if (pRet.Status != PromptStatus.OK)
                return;

            ObjectId[] oSurfaceIds = pRet.Value.GetObjectIds();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                foreach(ObjectId id in oSurfaceIds)
                {
                    Entity oEntity = trans.GetObject(id, OpenMode.ForWrite) as Entity;
                    if (oEntity is Autodesk.Civil.DatabaseServices.Surface)
                    {
                        Autodesk.Civil.DatabaseServices.Surface oSurface = (Autodesk.Civil.DatabaseServices.Surface)oEntity;
                        try
                        {
                            string originalName = oSurface.Name;
                            // With startIndex 5 and three surfaces picked, they become the prefix
                            // plus 5, 6 and 7, and the counter ends at 8.
                            string newName = preFixName + startIndex.ToString();

                            oSurface.Name = newName;
                            oSurface.Rebuild();


                            ed.WriteMessage("\n曲面" + originalName + "已命名为：" + newName);
                        }
                        catch (System.Exception ex)
                        {
                            ed.WriteMessage("\n曲面重命名失败：" + ex.Message);
                        }

                        // A failure uses its number too, so a taken name is not retried; the
                        // counter stays raised after the command ends, and the next run carries
                        // on from it unless the dialog resets it.
                        startIndex++;
                    }
                }

                trans.Commit();
            }

            ed.WriteMessage("\nExecute completely！");
        }


    }
}
