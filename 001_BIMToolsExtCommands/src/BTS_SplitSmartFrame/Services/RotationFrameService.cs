/*
 * Turns a newly placed sub-component about a vertical axis through the stored location point so
 * that its facing matches the facing recorded for the original component. The angle is unsigned,
 * so Rotation picks the turn direction from the sign of the recorded facing's X component.
 */
using BIMTools.ExtCommands.BTS_SplitSmartFrame.Abstractions;
using BIMTools.ExtCommands.BTS_SplitSmartFrame.Models;
using Autodesk.Revit.DB;
using System;

namespace BIMTools.ExtCommands.BTS_SplitSmartFrame.Services;

internal class RotationFrameService:IRotationFrameService
{
    private readonly Document _document;

    public RotationFrameService(Document document)
    {
        _document = document;
    }

    public void Rotation(FamilyInstance newSubComponent, SubComponentData subComponentInfo)
    {
        var axis = GetAxis(subComponentInfo.LocationPoint);
        var angleRevers = GetAngle(subComponentInfo.FacingOrientation, newSubComponent.FacingOrientation);

        // A positive-X facing is rotated clockwise, any other counter-clockwise.
        if (subComponentInfo.FacingOrientation.X > 0)
        {
            // This expression equals the negated angle. For example, a recorded facing of (1,0,0)
            // against a new facing of (0,1,0) gives π/2, so the element is rotated by -π/2.
            ElementTransformUtils.RotateElement(_document, newSubComponent.Id, axis, angleRevers - (angleRevers * 2));
        }
        else
        {
            ElementTransformUtils.RotateElement(_document, newSubComponent.Id, axis, angleRevers);
        }
    }

    /// <summary>
    /// Builds a bound line from the point to 10 internal units straight up. RotateElement uses only
    /// its direction and position, so the length only needs to be non-zero.
    /// </summary>
    private Line GetAxis(XYZ locationPoint)
    {
        //Вертикалная линия
        XYZ point = locationPoint;
        int fixedLength = 10;
        XYZ endPoint = point + XYZ.BasisZ * fixedLength;
        Line rotationAxis = Line.CreateBound(point, endPoint);
        return rotationAxis;
    }

    /// <summary>
    /// Computes the angle from the dot product and both vector lengths, then returns Math.Acos in
    /// radians, which lies in the range 0 to π. For unit vectors both magnitudes are 1, so cosAngle
    /// equals the dot product. For example, opposite facings give -1 and π.
    /// </summary>
    private double GetAngle(XYZ facingOrientationFrame, XYZ facingOrientationfamilyInstance)
    {
        int pow = 2;
        double dotProduct = (facingOrientationFrame.X * facingOrientationfamilyInstance.X) +
                            (facingOrientationFrame.Y * facingOrientationfamilyInstance.Y) +
                            (facingOrientationFrame.Z * facingOrientationfamilyInstance.Z);

        double magnitudeOfRevit = Math.Sqrt(Math.Pow(facingOrientationFrame.X, pow) +
                                     Math.Pow(facingOrientationFrame.Y, pow) +
                                     Math.Pow(facingOrientationFrame.Z, pow));

        double magnitudeOfPluginCreated = Math.Sqrt(Math.Pow(facingOrientationfamilyInstance.X, pow) +
                                     Math.Pow(facingOrientationfamilyInstance.Y, pow) +
                                     Math.Pow(facingOrientationfamilyInstance.Z, pow));

        double cosAngle = dotProduct / magnitudeOfRevit * magnitudeOfPluginCreated;

        return Math.Acos(cosAngle);
    }
}
