// Stand-in for AutoCAD's .NET API, not AutoCAD: the members called, on a drawing held in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Runtime
{
    public class CommandMethodAttribute(string name) : Attribute
    {
        public string GlobalName => name;
    }

    public class RXClass
    {
        public string DxfName { get; private set; }

        /// <summary>
        /// DxfName here is the upper-cased type name, so Polyline gives POLYLINE, unlike AutoCAD,
        /// which gives the registered DXF name, LWPOLYLINE for Polyline.
        /// </summary>
        public static RXClass GetClass(Type type) => new() { DxfName = type.Name.ToUpperInvariant() };
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new();

        public static DialogResult ShowModalDialog(Form formToShow) => formToShow.ShowDialog();
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; set; }
    }

    public class Document
    {
        public Database Database { get; set; }
        public Editor Editor { get; } = new();
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { Cancel, OK }

    public class Editor
    {
        public void WriteMessage(string message) => Console.Write(message);

        // Selects the objects whose handles are typed on one line and that pass the filter, in that order.
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter = null)
        {
            WriteMessage(options.MessageForAdding + ": ");
            SelectionSet ids = new();
            foreach (string handle in (Console.ReadLine() ?? "").ToUpperInvariant().Split(' ', ','))
            {
                ids.AddRange(HostApplicationServices.WorkingDatabase.Objects
                    .Where(o => o is Entity && o.Handle.ToString("X") == handle && filter?.Allows(o) != false && !ids.Contains(o.Id)).Select(o => o.Id));
            }
            return new(ids);
        }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
    }

    public class PromptSelectionResult(SelectionSet value)
    {
        public PromptStatus Status => value.Count > 0 ? PromptStatus.OK : PromptStatus.Cancel;
        public SelectionSet Value => value;
    }

    public class SelectionSet : List<ObjectId>
    {
        public ObjectId[] GetObjectIds() => ToArray();
    }

    public class SelectionFilter(TypedValue[] values)
    {
        internal bool Allows(DBObject o) =>
            values.All(v => v.TypeCode != (int)DxfCode.Start || Equals(v.Value, RXClass.GetClass(o.GetType()).DxfName));
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite }

    public enum DxfCode { Start = 0 }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase => ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
    }

    // The objects of a drawing, each with its own handle; changes go straight in, with no commit.
    public class Database
    {
        public Database()
        {
            BlockTableId = Add(new BlockTable());
            Add(new BlockTableRecord());
        }

        public List<DBObject> Objects { get; } = [];
        public ObjectId BlockTableId { get; }
        public TransactionManager TransactionManager { get; } = new();

        internal ObjectId Add(DBObject o)
        {
            o.Database = this;
            o.Handle = Objects.Count + 1;
            Objects.Add(o);
            return o.Id;
        }
    }

    public struct ObjectId
    {
        internal DBObject Object;
    }

    public class ObjectIdCollection : List<ObjectId> { }

    public class TransactionManager
    {
        public Transaction StartTransaction() => new();
    }

    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode) => id.Object;

        /// <summary>
        /// Commit does nothing and Dispose rolls nothing back, so changes stay without a Commit,
        /// unlike AutoCAD, where disposing an uncommitted transaction aborts its changes.
        /// </summary>
        public void Commit() { }

        public void Dispose() { }
    }

    public class DBObject
    {
        public Database Database { get; internal set; }
        public long Handle { get; internal set; }
        public ObjectId Id => new() { Object = this };
        public ObjectId ObjectId => Id;

        public void Dispose() { }

        /// <summary>
        /// Erase removes the object from the list in this stub, unlike AutoCAD, which marks it
        /// erased and keeps it in the database.
        /// </summary>
        public void Erase() => Database.Objects.Remove(this);
    }

    public class Entity : DBObject { }

    public class BlockTable : DBObject
    {
        public ObjectId this[string name] => Database.Objects.OfType<BlockTableRecord>().First().Id;
    }

    public class BlockTableRecord : DBObject
    {
        public const string ModelSpace = "*Model_Space";

        public ObjectId AppendEntity(Entity entity) => Database.Add(entity);
    }

    public class Polyline : Entity
    {
        public bool Closed { get; set; }
    }

    public readonly struct TypedValue(int typeCode, object value)
    {
        public int TypeCode => typeCode;
        public object Value => value;
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public readonly struct Point2d(double x, double y)
    {
        public double X => x;
        public double Y => y;
    }
}
