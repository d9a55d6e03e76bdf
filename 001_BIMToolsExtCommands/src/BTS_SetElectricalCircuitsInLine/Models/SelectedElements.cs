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
        /// Участки линии целевых семейств.
        /// </summary>
        private readonly List<FamilyInstance> _targetSegments;
        /// <summary>
        /// Прочие элементы с моделью MEP.
        /// </summary>
        private readonly List<FamilyInstance> _otherMepElements;

        /// <summary>
        /// Устанавливает экземпляры семейств.
        /// </summary>
        /// <param name="targetSegments">Участки линии целевых семейств.</param>
        /// <param name="otherMepElements">Прочие элементы с моделью MEP.</param>
        public SelectedElements(List<FamilyInstance> targetSegments, List<FamilyInstance> otherMepElements)
        {
            // The lists are stored as given, not copied, so later changes by the caller show
            // through both getters; a null argument is kept as null.
            _targetSegments = targetSegments;
            _otherMepElements = otherMepElements;
        }

        /// <summary>
        /// Возвращает участки линии целевых семейств.
        /// </summary>
        /// <returns>Участки линии целевых семейств.</returns>
        public List<FamilyInstance> GetTargetSegments()
        {
            // Returns the stored list itself, so a caller that adds or removes items changes what
            // this object holds.
            return _targetSegments;
        }

        /// <summary>
        /// Возвращает прочие элементы с моделью MEP.
        /// </summary>
        /// <returns>Прочие элементы с моделью MEP.</returns>
        public List<FamilyInstance> GetOtherMepElements()
        {
            // Same as the target segments: the stored list is returned directly, not a copy.
            return _otherMepElements;
        }
    }
}
