// Stand-in for Civil 3D's .NET API, not Civil 3D: the members called; surfaces are not triangulated.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Civil
{
    public enum SurfaceBoundaryType { Outer }
}

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument => new();
    }

    public class CivilDocument
    {
        public ObjectIdCollection GetSurfaceIds() => [.. HostApplicationServices.WorkingDatabase.Objects.OfType<Surface>().Select(s => s.Id)];
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public abstract class Surface : Entity
    {
        // Refused, as Civil 3D refuses it, when another surface of the drawing has the name.
        public string Name
        {
            get;
            set
            {
                if (Database.Objects.Any(o => o != this && (o as Surface)?.Name == value))
                {
                    throw new ArgumentException("曲面名称已存在：" + value);
                }
                field = value;
            }
        }

        /// <summary>
        /// Rebuild does nothing in this stub, unlike Civil 3D, where it recomputes the surface from
        /// its definition.
        /// </summary>
        public void Rebuild() { }

        protected static ObjectId create(Database db, string name, Surface surface)
        {
            surface.Database = db;
            surface.Name = name;
            return db.Add(surface);
        }
    }

    public class TinSurface : Surface
    {
        public List<ObjectId> PastedSurfaceIds { get; } = [];
        public SurfaceDefinitionBoundaries BoundariesDefinition { get; } = new();

        public static ObjectId Create(Database db, string name) => create(db, name, new TinSurface());

        public void PasteSurface(ObjectId surfaceId) => PastedSurfaceIds.Add(surfaceId);
    }

    public class SurfaceDefinitionBoundaries
    {
        public ObjectIdCollection BoundaryIds { get; } = [];

        /// <summary>
        /// The mid-ordinate distance, boundary type and breakline flag are ignored here, and the
        /// entities are only listed.
        /// </summary>
        public void AddBoundaries(ObjectIdCollection boundaryEntities, double midOrdinateDistance,
            SurfaceBoundaryType boundaryType, bool useNonDestructiveBreakline) => BoundaryIds.AddRange(boundaryEntities);
    }

    public class GridSurface : Surface
    {
        public static ObjectId Create(Database db, string name) => create(db, name, new GridSurface());
    }
}
