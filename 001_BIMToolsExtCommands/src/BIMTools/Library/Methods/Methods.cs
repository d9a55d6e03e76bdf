/*
 * Static helpers that attach a Revit family instance's electrical connectors to electrical
 * systems, detach elements from those systems, and write the system names into text parameters of
 * the instance. ConnectElectricalSystems goes through the given systems in order. For each one it
 * picks at most one suitable connector on the instance and adds it to that system. The delete
 * methods detach the element set from all of the model's systems, or only from those whose names
 * match a selection. GetNameElectricalSystems supplies the names that SetValueParameters joins
 * with newlines and stores on the instance.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using System.Linq;
using Miratia.Common;

namespace BIMTools.Library.Methods
{
    public static class Methods
    {
        /// <summary>
        /// Returns the instance's id as soon as a system finds no candidate connector, and returns
        /// null when the loop finishes or the try block throws. Systems handled before an early
        /// return stay connected.
        /// </summary>
        public static ElementId ConnectElectricalSystems(List<ElectricalSystem> electricalSystems, FamilyInstance familyInstance)
        {
            var mepModel = familyInstance.MEPModel;

            // The filter ignores its argument and tests only the instance's connectors. A null
            // model or an empty connector set skips every system, and the method returns null.
            foreach (var electricalSystem in electricalSystems.Where(_ =>
                         mepModel?.ConnectorManager?.Connectors != null && !mepModel.ConnectorManager.Connectors.IsEmpty))
            {
                if (electricalSystem == null)
                    continue;
                
                var voltageParameter = electricalSystem.get_Parameter(BuiltInParameter.RBS_ELEC_VOLTAGE);
                var voltageText = voltageParameter.AsValueString();

                // Only the digits of the displayed voltage are kept, so "230 V" gives 230. With no
                // digits, TryParse fails and voltage stays 0, and none of the PowerCircuit cases
                // below accepts 0.
                int.TryParse(string.Join(string.Empty, voltageText.Where(char.IsDigit)), out var voltage);

                var connectorSet = mepModel.ConnectorManager.Connectors;
                var goodConnectorSet = new ConnectorSet();

                // Only electrical-domain connectors whose AllRefs size is not 1 are tested. The
                // first one that passes a case is inserted and the loop breaks, so
                // goodConnectorSet ends with zero or one connector.
                foreach (Connector connector in connectorSet)
                {
                    if (connector.AllRefs.Size != 1 && connector.Domain == Domain.DomainElectrical)
                    {
                        if (connector.ElectricalSystemType == ElectricalSystemType.PowerBalanced)
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }

                        // Each PowerCircuit case needs both a voltage band and a number in the
                        // connector description. For example, voltage 24 passes the 23 to 25 band
                        // only if the description contains "24". The two mains cases accept either
                        // of two numbers.
                        if (connector.ElectricalSystemType == ElectricalSystemType.PowerCircuit && voltage >= 11 && voltage <= 13 && connector.Description.Contains("12"))
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }

                        if (connector.ElectricalSystemType == ElectricalSystemType.PowerCircuit && voltage >= 23 && voltage <= 25 && connector.Description.Contains("24"))
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }
                    
                        if (connector.ElectricalSystemType == ElectricalSystemType.PowerCircuit && voltage >= 35 && voltage <= 37 && connector.Description.Contains("36"))
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }
                    
                        if (connector.ElectricalSystemType == ElectricalSystemType.PowerCircuit && voltage >= 47 && voltage <= 49 && connector.Description.Contains("48"))
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }
                    
                        if (connector.ElectricalSystemType == ElectricalSystemType.PowerCircuit && voltage >= 220 && voltage <= 230 && (connector.Description.Contains("230") || connector.Description.Contains("220")))
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }
                    
                        if (connector.ElectricalSystemType == ElectricalSystemType.PowerCircuit && voltage >= 380 && voltage <= 400 && (connector.Description.Contains("400") || connector.Description.Contains("380")))
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }

                        // Data, Telephone and Security connectors qualify with no voltage check,
                        // and so do FireAlarm connectors and the PowerBalanced case above.
                        if (connector.ElectricalSystemType == ElectricalSystemType.Data)
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }

                        if (connector.ElectricalSystemType == ElectricalSystemType.Telephone)
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }
                        
                        if (connector.ElectricalSystemType == ElectricalSystemType.Security)
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }

                        if (connector.ElectricalSystemType == ElectricalSystemType.FireAlarm)
                        {
                            goodConnectorSet.Insert(connector);
                            break;
                        }
                    }
                }

                try
                {
                    // A single candidate is added only if its type equals the system's SystemType.
                    // A mismatch adds nothing and moves on to the next system, while an empty set
                    // ends the method with the instance id.
                    if (goodConnectorSet.Size == 1)
                    {
                        foreach (Connector connector in goodConnectorSet)
                        {
                            if (connector.ElectricalSystemType == electricalSystem.SystemType)
                            {
                                electricalSystem.Add(goodConnectorSet);
                            }
                        }
                    }
                    else
                    {
                        return familyInstance.Id;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Calls RemoveFromCircuit with elementSet on every electrical system of the model. A null
        /// model, or a null system set, returns without changes.
        /// </summary>
        public static void DeleteAllElectricalSystems(MEPModel mepModel, ElementSet elementSet)
        {
            if (mepModel?.GetElectricalSystems() == null) return;
            
            {
                var electricalSystems = mepModel?.GetElectricalSystems();
                foreach (var electricalSystem in electricalSystems)
                {
                    electricalSystem.RemoveFromCircuit(elementSet);
                }
            }
        }
        
        /// <summary>
        /// Systems are matched to the selection by Name, not by element identity, so any system of
        /// the model whose name equals a selected one is detached.
        /// </summary>
        public static void DeleteSelectedElectricalSystems(MEPModel mepModel, ElementSet elementSet, List<ElectricalSystem> selectedElectricalSystems)
        {
            if (mepModel?.GetElectricalSystems() == null) return;
            
            {
                foreach (var electricalSystem in mepModel.GetElectricalSystems())
                {
                    if (selectedElectricalSystems.Any(es => es.Name == electricalSystem.Name))
                    {
                        electricalSystem.RemoveFromCircuit(elementSet);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty list for a null model or a null system set, so callers can join the
        /// result directly.
        /// </summary>
        public static List<string> GetNameElectricalSystems(MEPModel mepModel)
        {
            if (mepModel?.GetElectricalSystems() == null) return new List<string>();
            return mepModel.GetElectricalSystems().Cast<ElectricalSystem>()
                .Select(electricalSystem => electricalSystem.Name)
                .ToList();
        }

        public static void SetValueParameters(FamilyParameterData familyParameterNames, FamilyInstance familyInstance, MEPModel mepModel)
        {
            // Names go through MainService.GetSortUniqList and are then joined with newlines. This
            // Set sits outside the try, so its exceptions reach the caller, and a parameter that
            // is not found is skipped.
            familyInstance.LookupParameter(familyParameterNames.NumberOfTheSupplyCircuit)?.Set(string.Join("\n", MainService.GetSortUniqList(GetNameElectricalSystems(mepModel))));
            try
            {
                // Both grouped parameters are looked up by fixed names and filled from
                // MainService.GetGroupedItems. An exception here is swallowed, and the first
                // parameter keeps its written value.
                familyInstance.LookupParameter("GARROLIO_Номер питающей цепи (сгруппированный)")?.Set(string.Join("\n", MainService.GetGroupedItems(GetNameElectricalSystems(mepModel))));
                familyInstance.LookupParameter("CYNENIA_Номер питающей цепи (сгруппированный)")?.Set(string.Join("\n", MainService.GetGroupedItems(GetNameElectricalSystems(mepModel))));
            }
            catch (Exception)
            {
            }
        }
    }
}
