using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Models
{
    /// <summary>
    /// Выделенные элементы.
    /// </summary>
    public class SelectedElements
    {
        /// <summary>
        /// Первый экземпляр семейства.
        /// </summary>
        private readonly List<FamilyInstance> _familyInstances1;
        /// <summary>
        /// Второй экземпляр семейства.
        /// </summary>
        private readonly List<FamilyInstance> _familyInstances2;

        /// <summary>
        /// Устанавливает экземпляры семейств.
        /// </summary>
        /// <param name="familyInstances1">Первый экземпляр семейства.</param>
        /// <param name="familyInstances2">Второй экземпляр семейства.</param>
        public SelectedElements(List<FamilyInstance> familyInstances1, List<FamilyInstance> familyInstances2)
        {
            // The lists are stored as given, not copied, so later changes by the caller show
            // through both getters; a null argument is kept as null.
            _familyInstances1 = familyInstances1;
            _familyInstances2 = familyInstances2;
        }

        /// <summary>
        /// Возвращает список экземпляров первого семейства.
        /// </summary>
        /// <returns>Список экземпляров первого семейства.</returns>
        public List<FamilyInstance> GetFamilyInstances1()
        {
            // Returns the stored list itself, so a caller that adds or removes items changes what
            // this object holds.
            return _familyInstances1;
        }

        /// <summary>
        /// Возвращает список экземпляров второго семейства.
        /// </summary>
        /// <returns>Список экземпляров второго семейства.</returns>
        public List<FamilyInstance> GetFamilyInstances2()
        {
            // Same as the first group: the stored list is returned directly, not a copy.
            return _familyInstances2;
        }
    }
}
