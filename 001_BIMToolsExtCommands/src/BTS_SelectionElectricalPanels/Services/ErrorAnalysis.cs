/*
 * Writes a readable Russian explanation into each panel's Comment, built from the panel's error
 * codes. The panels are changed in place and the same list is returned. The message is chosen
 * first by the number of codes (one to four) and then by which codes are present. Within a count,
 * the first matching check wins. Any combination or count without a dedicated message falls back
 * to the codes joined with "; ". When ErrorParameter is present, the entries of ParamErrorCode are
 * first mapped to parameter names, which only two of the three-code messages use.
 */
using System.Collections.Generic;
using System.Linq;
using BIMTools.ExtCommands.BTS_SelectionElectricalPanels.Models;
using Miratia.Common;

namespace BIMTools.ExtCommands.BTS_SelectionElectricalPanels.Services
{
    public class ErrorAnalysis
    {
        /// <summary>
        /// Returns the same list instance it receives, not a copy.
        /// </summary>
        public static List<ElectricalPanelData> Analysis(List<ElectricalPanelData> electricalPanels)
        {
            foreach (var panel in electricalPanels)
            {
                // Rebuilt for every panel, so parameter names never carry over from one panel to
                // the next.
                List<string> paramErrors = [];

                if (panel.Code.Contains(ErrorCode.ErrorParameter))
                {
                    // Names are added in ParamErrorCode order; codes not listed in this switch add
                    // nothing.
                    foreach (var error in panel.ParamErrorCode)
                    {
                        switch (error)
                        {
                            case ErrorCode.DINrailNumberParameter:
                                paramErrors.Add("Количество DIN-реек");
                                break;

                            case ErrorCode.MaxQuantityModuleParameter:
                                paramErrors.Add("Максимальное количество модулей");
                                break;

                            case ErrorCode.NominalCurrentParameter:
                                paramErrors.Add("Номинальный ток");
                                break;

                            case ErrorCode.ModulesRailParameter:
                                paramErrors.Add("Количество модулей на DIN-рейке");
                                break;

                            case ErrorCode.DegreeIpParameter:
                                paramErrors.Add("Ip");
                                break;
                        }
                    }
                }

                // The count of codes chooses the case, so a panel with FamilyMissedGA plus one
                // other code is handled by case 2, not by the FamilyMissedGA check in case 1.
                switch (panel.Code.Count)
                {
                    case 1:

                        // For example, a panel whose only code is FamilyMissedGA gets the message
                        // that no panel family with this name exists on the plans.
                        if (panel.Code.Contains(ErrorCode.FamilyMissedGA))
                        {
                            panel.Comment = "На планах отсутствует соответствующее семейство щита (категории «Электрооборудование») с таким именем панели.";
                            break;
                        }

                        if (panel.Code.Contains(ErrorCode.GaDuplicate))
                        {
                            panel.Comment = "На схеме (чертёжном виде) щит имеет дубликат, на плане семейство щита категории «Электрооборудование» отсутствует.";
                            break;
                        }

                        // The fallback shows the codes' ToString text, for any single code other
                        // than the two above.
                        panel.Comment = string.Join("; ", panel.Code);
                        break;


                    case 2:

                        // Two-code messages: a duplicate on the scheme together with a duplicate
                        // plan family, then a missing scheme family together with a duplicate plan
                        // family, then a scheme duplicate together with invalid parameters.
                        if (panel.Code.Contains(ErrorCode.GaDuplicate) && panel.Code.Contains(ErrorCode.Multiple_EeFamily))
                        {
                            panel.Comment = "На схеме (чертёжном виде) щит имеет дубликат, на плане семейство щита категории «Электрооборудование» имеет дубликат.";
                            break;
                        }

                        if (panel.Code.Contains(ErrorCode.FamilyMissedGA) && panel.Code.Contains(ErrorCode.Multiple_EeFamily))
                        {
                            panel.Comment = "На плане семейство щита категории «Электрооборудование» имеет дубликат.";
                            break;
                        }

                        if (panel.Code.Contains(ErrorCode.GaDuplicate) && panel.Code.Contains(ErrorCode.InvalidParamsGA))
                        {
                            panel.Comment = "На схеме (чертёжном виде) щит имеет дубликат.";
                            break;
                        }

                        panel.Comment = string.Join("; ", panel.Code);
                        break;

                    case 3:

                        // If none of the ParamErrorCode entries are recognised above, the joined
                        // parameter list is empty and the sentence reads ": , ".
                        if (panel.Code.Contains(ErrorCode.FamilyMissedGA) && panel.Code.Contains(ErrorCode.InvalidParamsGA) && panel.Code.Contains(ErrorCode.ErrorParameter))
                        {
                            panel.Comment = "На плане семейство щита категории «Электрооборудование» не содержит необходимых параметров: " + string.Join(", ", paramErrors) + ", пожалуйста замените семейство.";
                            break;
                        }

                        // Same parameter message as above, prefixed with the note that the panel
                        // is duplicated on the scheme.
                        if (panel.Code.Contains(ErrorCode.GaDuplicate) && panel.Code.Contains(ErrorCode.InvalidParamsGA) && panel.Code.Contains(ErrorCode.ErrorParameter))
                        {
                            panel.Comment = "На схеме (чертёжном виде) щит имеет дубликат, на плане семейство щита категории «Электрооборудование» не содержит необходимых параметров: " + string.Join(", ", paramErrors) + ", пожалуйста замените семейство.";
                            break;
                        }

                        // NotFoundTypeAC with these two codes means the scheme devices do not fit
                        // any size of the plan family.
                        if (panel.Code.Contains(ErrorCode.FamilyMissedGA) && panel.Code.Contains(ErrorCode.InvalidParamsGA) && panel.Code.Contains(ErrorCode.NotFoundTypeAC))
                        {
                            panel.Comment = "Не удалось подобрать типоразмер в семействе щита на плане (категории «Электрооборудование»). " +
                                "Аппараты со схемы не помещаются в корпус щита на плане. Пожалуйста замените семейство (категории «Электрооборудование»).";
                            break;
                        }

                        panel.Comment = string.Join("; ", panel.Code);
                        break;

                    case 4:

                        // Every four-code message requires FamilyMissedGA and InvalidParamsGA. The
                        // other two codes pick the text: FoundCorrectType gives success,
                        // MiddleShieldIsNotSelected says the enclosure is larger than needed,
                        // UsingPreviouslyDesignedType with NoTypeWithoutError says the existing
                        // size was already right, and UsingPreviouslyDesignedType with Fms says no
                        // size could be selected.
                        if (panel.Code.Contains(ErrorCode.FamilyMissedGA) && panel.Code.Contains(ErrorCode.InvalidParamsGA) && panel.Code.Contains(ErrorCode.FoundCorrectType) && panel.Code.Contains(ErrorCode.NoTypeWithoutError))
                        {
                            panel.Comment = "Корпус щита успешно подобран (на плане в семействе щита категории «Электрооборудование» подобран типоразмер).";
                            break;
                        }

                        if (panel.Code.Contains(ErrorCode.FamilyMissedGA) && panel.Code.Contains(ErrorCode.InvalidParamsGA) && panel.Code.Contains(ErrorCode.MiddleShieldIsNotSelected) && panel.Code.Contains(ErrorCode.NoTypeWithoutError))
                        {
                            panel.Comment = "Корпус щита на плане больше чем необходимо для размещения в нём всех аппаратов со схемы.";
                            break;
                        }

                        if (panel.Code.Contains(ErrorCode.FamilyMissedGA) && panel.Code.Contains(ErrorCode.InvalidParamsGA) && panel.Code.Contains(ErrorCode.UsingPreviouslyDesignedType) && panel.Code.Contains(ErrorCode.NoTypeWithoutError))
                        {
                            panel.Comment = "У вас уже был выбран правильный корпус щита (типоразмер).";
                            break;
                        }

                        if (panel.Code.Contains(ErrorCode.FamilyMissedGA) && panel.Code.Contains(ErrorCode.InvalidParamsGA) && panel.Code.Contains(ErrorCode.UsingPreviouslyDesignedType) && panel.Code.Contains(ErrorCode.Fms))
                        {
                            panel.Comment = "Не удалось подобрать типоразмер в семействе щита на плане (категории «Электрооборудование»). " +
                                "Возможно ошибка из-за отсутствия типоразмера, проверьте существование типов у данного экземпляра семейства в модели через свойства.";
                            break;
                        }

                        panel.Comment = string.Join("; ", panel.Code);
                        break;

                    default:
                        // Handles zero codes, which gives an empty comment, and five or more
                        // codes.
                        panel.Comment = string.Join(
                        "; ", panel.Code
                        );

                        break;
                }
            }
            return electricalPanels;
        }
    }
}
