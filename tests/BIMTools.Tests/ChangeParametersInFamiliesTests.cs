using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.Revit.DB;
using BIMTools.ExtCommands.BTS_ChangeParametersInFamilies;
using Xunit;

namespace BIMTools.Tests
{
    public class ChangeParametersInFamiliesTests
    {
        private static readonly Guid Fop = Guid.NewGuid();

        /// <summary>
        /// The window's view model holds WPF images, so the edit of one family runs on a view model
        /// made without its constructor.
        /// </summary>
        private static List<string> Change(Document family, params NewFamilyParameter[] rows)
        {
            var vm = FormatterServices.GetUninitializedObject(typeof(ChangeParametersInFamiliesViewModel));
            var method = typeof(ChangeParametersInFamiliesViewModel).GetMethod("ChangeParametersInFamily", BindingFlags.NonPublic | BindingFlags.Instance);
            return (List<string>)method.Invoke(vm, new object[] { family, new ObservableCollection<NewFamilyParameter>(rows) });
        }

        private static Document Family(params FamilyParameter[] parameters)
        {
            var path = Path.Combine(Path.GetTempPath(), $"fop-{Guid.NewGuid()}.txt");
            File.WriteAllLines(path, new[] { "*GROUP\tID\tNAME", "GROUP\t1\tОбщие", "*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE",
                $"PARAM\t{Fop}\tADSK_Наименование\tTEXT\t\t1\t1" });
            var doc = new Document { IsFamilyDocument = true, FamilyManager = new FamilyManager() };
            doc.Application.SharedParametersFilename = path;
            doc.FamilyManager.ParametersList.AddRange(parameters);
            return doc;
        }

        private static FamilyParameter Parameter(string name, bool shared) =>
            new FamilyParameter { Definition = new InternalDefinition { Name = name }, GUID = shared ? Guid.NewGuid() : Guid.Empty };

        [Fact]
        public void Rows_RenameFamilyParametersAndReplaceSharedOnes()
        {
            var doc = Family(Parameter("Длина старая", false), Parameter("Старый общий", true), Parameter("Общий 2", true));

            var errors = Change(doc,
                new NewFamilyParameter { Name = "Длина старая", IsInstance = true, SelectedParameter = "Длина" },
                new NewFamilyParameter { Name = "Старый общий", IsShared = true, SelectedParameter = "Новый семейный", SelectedParameterGroup = "Data" },
                new NewFamilyParameter { Name = "Общий 2", IsShared = true, IsFamily = false, SelectedParameter = "ADSK_Наименование", SelectedParameterGroup = "Data" });

            Assert.Empty(errors);
            var parameters = doc.FamilyManager.ParametersList;
            Assert.True(parameters.Single(p => p.Definition.Name == "Длина").IsInstance);
            Assert.False(parameters.Single(p => p.Definition.Name == "Новый семейный").IsShared);
            Assert.Equal(Fop, parameters.Single(p => p.Definition.Name == "ADSK_Наименование").GUID);
            Assert.Equal(3, parameters.Count);
        }

        [Fact]
        public void SharedRow_NeedsGroupNamedAsInTheList_AndSentinelLeavesRowAlone()
        {
            var doc = Family(Parameter("Общий", true), Parameter("Не трогать", true));

            // The group id text is what the rows held before the mend; only the list's names are known.
            var errors = Change(doc,
                new NewFamilyParameter { Name = "Общий", IsShared = true, SelectedParameter = "Семейный", SelectedParameterGroup = GroupTypeId.Data.ToString() },
                new NewFamilyParameter { Name = "Не трогать", IsShared = true, IsFamily = false, SelectedParameter = "<Не менять>" });

            Assert.Equal(new[] { "Семейный" }, errors);
            Assert.Equal(new[] { "Общий", "Не трогать" }, doc.FamilyManager.ParametersList.Select(p => p.Definition.Name));
        }
    }
}
