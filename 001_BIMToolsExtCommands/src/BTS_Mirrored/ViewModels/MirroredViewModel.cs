/*
 * Turns the list of mirrored instances into category groups for the window. The constructor stores
 * the caption, the list and the UIApplication, then builds Families at once, so the groups show
 * the instances as they were when the view model was created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BIMTools.ExtCommands.BTS_Mirrored.Models;
using GalaSoft.MvvmLight;

namespace BIMTools.ExtCommands.BTS_Mirrored.ViewModels
{
    public class MirroredViewModel: ViewModelBase
    {
        public string Title { get; set; }
        public List<FamilyInstance> FamilyInstanceList { get; set; }
        public UIApplication UiApp { get; set; }
        public bool CloseWindow { get; set; }

        private ObservableCollection<CategoryFamilyInst> _families = new ObservableCollection<CategoryFamilyInst>();

        public MirroredViewModel(string caption, List<FamilyInstance> mirroresInstances, UIApplication uiApp)
        {
            FamilyInstanceList = mirroresInstances;
            Title = caption;
            UiApp = uiApp;
            
            InitializeWindow();
        }



        public ObservableCollection<CategoryFamilyInst> Families
        {
            get =>_families;
            set
            {
                _families = value;
                // Replacing the collection raises the change notice. InitializeWindow instead adds
                // to the existing collection, and that collection's own change events update the
                // view.
                RaisePropertyChanged(nameof(Families));
            }
        }

        private void InitializeWindow()
        {
           // Sorted by level id, then by instance name. Example: C (level 3, Doors), B (level 3,
           // Windows, name after C's) and A (level 5, Doors) sort to C, B, A. That gives the
           // categories Doors then Windows, with Doors holding C then A.
           var mirroredInstances = FamilyInstanceList
                .OrderBy(x => x.LevelId.IntegerValue)
                .ThenBy(x => x.Name)
                .ToList();

           var categories = mirroredInstances.Select(x =>x.Category.Name).Distinct().ToList();



           foreach (var category in categories)
           {
               var categoryFamilyInst = new CategoryFamilyInst
               {
                   Name = category
               };

               foreach (var mirroredInst in mirroredInstances)
               {
                   // Each category pass scans the whole sorted list, so rows keep the sorted order
                   // inside their group.
                   if (!category.Equals(mirroredInst.Category.Name))
                       continue;

                   var id = mirroredInst.GetTypeId();

                   var doc = UiApp.ActiveUIDocument.Document;
                   var element = doc.GetElement(id);

                   var elementType = element as FamilySymbol;

                   // The row shows the family name of the instance's type, so instances of one
                   // family share a label and differ only by Id.
                   categoryFamilyInst.FamilyInsts.Add(new FamilyInst(UiApp)
                   {
                       Name = elementType.FamilyName,
                       Id = mirroredInst.Id.IntegerValue
                   });
               }
               
               Families.Add(categoryFamilyInst);
           }
        }
    }
}
