/*
 * Builds equipment objects by reflection from a type key. A lazily built static table maps three
 * EquipmentType values to classes, and Create hands its arguments straight to the matching
 * constructor.
 */
using System;
using System.Collections.Generic;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Abstractions;
using ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Models;

namespace ZENVOBEX.ExtCommands.ZENVOBEX_TKZ.Services;

public class EquipmentCreator
{
    private static Dictionary<EquipmentType, Type> _createDictionary;

    private static Dictionary<EquipmentType, Type> CreateDictionary
    {
        get
        {
            // The table is created on first access and then reused for every later call.
            if (_createDictionary == null)
                _createDictionary = new Dictionary<EquipmentType, Type>
                {
                    { EquipmentType.Transformer, typeof(Transformer1) },
                    { EquipmentType.Busbar, typeof(Busbar) },
                    { EquipmentType.CurrentTransformer, typeof(CurrentTransformer) }
                };
            return _createDictionary;
        }
    }

    public static IEquipment Create(EquipmentType equipmentType, params object[] args)
    {
        // A key that is not in the table, such as Cable or Energosystem, returns null instead of
        // throwing.
        if (!CreateDictionary.TryGetValue(equipmentType, out var instanceType))
            return null;
        // If no constructor fits args, Activator throws MissingMethodException; a built object
        // that is not an IEquipment comes back as null.
        return Activator.CreateInstance(instanceType, args) as IEquipment;
    }
}
