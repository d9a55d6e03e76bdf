using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using GalaSoft.MvvmLight;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_KnkCalculateCableLengths.Models

{
    public class ElementWrapper
    {
        public BuiltInCategory BuiltInCategory { get; } // Category of the element

        public string Type { get; }

        public int OwnerId { get; }

        /// <summary>
        /// Stores the location curve of the element
        /// </summary>
        public Curve Curve
        {
            get;
        }

        /// <summary>
        /// Stores the location point of the element
        /// </summary>
        public XYZ Point
        {
            get;
        }

        /// <summary>
        /// Stores the start point of the location curve
        /// </summary>
        public XYZ p0
        {
            get;
        }

        /// <summary>
        /// Stores the end point of the location curve
        /// </summary>
        public XYZ p1
        {
            get;
        }

        /// <summary>
        /// Stores the connectors of the element
        /// </summary>
        public ConnectorSet ConnectorSet
        {
            get;
        }

        public List<XYZ> ConnectorXYZ
        {
            get;
        }


        /// <summary>
        /// Stores the circuit numbers of the element
        /// </summary>

        public string CircuitNumbers
        {
            get;
            set;
        }

        public Parameter ParamCircuitNumbers
        {
            get;
            set;

        }

        /// <summary>
        /// Stores the level in Revit on which the element is placed
        /// </summary>
        public ElementId LevelId
        {
            get;
        }

        /// <summary>
        /// Stores the name of the given element
        /// </summary>
        public string Name
        {
            get;
        }

        /// <summary>
        /// Stores the revit id of the element
        /// </summary>
        public ElementId Id
        {
            get;
        }

        /// <summary>
        /// Stores the Revit element
        /// </summary>
        public Element Element
        {
            get;
        }


        public ElementWrapper(Element element)
        {

            // Created empty for every element. This constructor never adds to it.
            ConnectorXYZ = new List<XYZ>();

            if (element is ElementType elementType)
            {
                // Element types are named as "FamilyName: TypeName", so types from different
                // families that share a type name stay distinct.
                Name = $"{elementType.FamilyName}: {elementType.Name}";
            }
            else
            {
                // Handle the case where element is not an ElementType
                Name = element.Name;
            }

            // Shared parameter GUID used to read circuit numbers. The same parameter is looked up
            // on conduits, cable trays and family instances.
            var guidKnkNumberCircuit = new Guid("16c8a923-bc3a-46ef-86c0-c703dd3ae7f8");

            // Only conduits, cable trays and family instances fill geometry, connectors, category,
            // level and circuit data. For any other element, those members keep their defaults and
            // only Name, Id and Element are set.
            switch (element)
            {
                case Conduit conduit:
                    Curve = (conduit.Location as LocationCurve)?.Curve;
                    // Curve is null when the location is not a LocationCurve, and then GetEndPoint
                    // throws, so the constructor fails for such elements.
                    p0 = Curve.GetEndPoint(0);
                    p1 = Curve.GetEndPoint(1);
                    ConnectorSet = conduit.ConnectorManager.Connectors;
                    // The category id's integer value is cast directly to BuiltInCategory. This
                    // assumes a built-in category, since a user category's id does not match any
                    // enum member.
                    BuiltInCategory = (BuiltInCategory)conduit.Category.Id.IntegerValue;
                    LevelId = conduit.LevelId;
                    ParamCircuitNumbers = conduit.get_Parameter(guidKnkNumberCircuit);
                    // The element may not carry the shared parameter. CircuitNumbers then stays
                    // null, and AsString can also return null when the parameter has no value.
                    if (ParamCircuitNumbers != null)
                    {
                        CircuitNumbers = ParamCircuitNumbers.AsString();
                    }
                    break;


                case CableTray cableTray:
                    Curve = (cableTray.Location as LocationCurve)?.Curve;
                    p0 = Curve.GetEndPoint(0);
                    p1 = Curve.GetEndPoint(1);
                    ConnectorSet = cableTray.ConnectorManager.Connectors;
                    BuiltInCategory = (BuiltInCategory)cableTray.Category.Id.IntegerValue;
                    LevelId = cableTray.LevelId;
                    ParamCircuitNumbers = cableTray.get_Parameter(guidKnkNumberCircuit);
                    if (ParamCircuitNumbers != null)
                    {
                        CircuitNumbers = ParamCircuitNumbers.AsString();
                    }
                    break;


                case FamilyInstance familyInstance:
                    // Family instances get only Point. Curve, p0 and p1 stay null for them, and
                    // Point is null when the location is not a LocationPoint.
                    Point = (familyInstance.Location as LocationPoint)?.Point;
                    // MEPModel is dereferenced without a check, so a family instance without an
                    // MEP model throws here.
                    ConnectorSet = familyInstance.MEPModel.ConnectorManager.Connectors;
                    BuiltInCategory = (BuiltInCategory)familyInstance.Category.Id.IntegerValue;
                    LevelId = familyInstance.LevelId;
                    ParamCircuitNumbers = familyInstance.get_Parameter(guidKnkNumberCircuit);
                    if (ParamCircuitNumbers != null)
                    {
                        CircuitNumbers = ParamCircuitNumbers.AsString();
                    }
                    break;

            }

            Id = element.Id;
            Element = element;
        }



        /// <summary>
        /// Applies the transform's basis vectors and origin to a point through an explicit 3x4
        /// matrix product. The fourth entry of 1 is what lets the origin add in as a translation.
        /// </summary>
        public static XYZ TransformPoint(XYZ point, Transform transform)
        {
          double x = point.X;
            double y = point.Y;
            double z = point.Z;

            // Применяем трансформацию к координатам точки
            var basisX = transform.BasisX;
            var basisY = transform.BasisY;
            var basisZ = transform.BasisZ;
            var origin = transform.Origin;

            // Создаем матрицу трансформации
            double[,] transformationMatrix = new double[,]
            {
                { basisX.X, basisY.X, basisZ.X, origin.X },
                { basisX.Y, basisY.Y, basisZ.Y, origin.Y },
                { basisX.Z, basisY.Z, basisZ.Z, origin.Z }
            };

            // Применяем трансформацию к точке
            double[,] pointMatrix = new double[,]
            {
                { point.X },
                { point.Y },
                { point.Z },
                { 1 } // Добавляем единичную координату для однородных координат
            };

            double[,] resultMatrix = new double[3, 1];

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 1; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        // Sums row i of the 3x4 matrix times the column (X, Y, Z, 1), so the
                        // result is BasisX*X + BasisY*Y + BasisZ*Z + Origin. Example: basis
                        // vectors (1,0,0), (0,1,0), (0,0,1) with origin (10,0,0) move point
                        // (1,2,3) to (11,2,3).
                        resultMatrix[i, j] += transformationMatrix[i, k] * pointMatrix[k, j];
                    }
                }
            }

            // Получаем преобразованную точку
            double transformedX = resultMatrix[0, 0];
            double transformedY = resultMatrix[1, 0];
            double transformedZ = resultMatrix[2, 0];

            return new XYZ(transformedX, transformedY, transformedZ);
        }
    }
}
