/*
 * Builds the add-in's ribbon when Revit starts. OnStartup calls AddRibbonPanel, which first asks
 * Security how many whole days remain before a fixed end moment, and gives up when fewer than one
 * remain. Otherwise it reads an optional JSON settings file from the user's roaming application
 * data into the shared static _assemblySettings. It then creates one tab with eight panels and
 * fills them with push buttons whose command classes live in three DLLs beside this one, plus one
 * command in this DLL. Most buttons are gathered into split buttons, two sit in a pulldown, and a
 * few stand alone. OnShutdown does no work.
 */
using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.UI;
using Newtonsoft.Json;

namespace Miratia
{
    /// <summary>
    /// Implements IExternalApplication, so Revit calls OnStartup when it loads the add-in and
    /// OnShutdown when it closes. The class keeps no per-instance state: everything lives in locals
    /// of AddRibbonPanel except the static settings field.
    /// </summary>
    class App : IExternalApplication
    {
        /// <summary>
        /// Settings deserialized from the JSON file. It is assigned only inside AddRibbonPanel and
        /// read there for the tab name and the version label. Being static, it outlives that call.
        /// It also stays null when Security ends startup before the file is read, or when the file
        /// holds the JSON literal null.
        /// </summary>
        private static Library.AssemblySettings _assemblySettings;

        /// <summary>
        /// Проверяем срок действия
        /// </summary>
        public static int Security()
        {
            //срок действия
            var dateEnd = new DateTime(2080, 7, 11, 12, 0, 0);
            //сегодня
            var dateNow = DateTime.Today;
            //оставшиеся дни
            var dayLeft = (dateEnd - dateNow).Days.ToString();
            // dayLeft is kept as text because the warning message inserts it, and gg is the same
            // whole number parsed back. TimeSpan.Days truncates toward zero, and the end moment is
            // at midday while DateTime.Today is midnight, so the half day is dropped. Three days
            // and twelve hours before the end give 3. The end day itself gives twelve hours, so 0.
            // The next day gives minus twelve hours, also 0, and two days after give minus 1.
            int gg = Convert.ToInt32(dayLeft);

            //за 7 дней предупредить
            if (gg >= 1 && gg <= 7)
            {
                // Warning band: from 1 to 7 whole days left, a dialog shows the count (gg = 3
                // reports 3). TaskDialog.Show is modal, so startup waits until the user closes it.
                // The method still returns gg, so the ribbon is built afterwards.
                TaskDialog.Show("Истекает срок действия программы Miratia", $"До окончания срока действия программы осталось дней: {dayLeft}." +
                    $"\r\nЧтобы избежать появления данного предупреждения обратитесь к разработчику " +
                    $"\r\nили удалите программу из папки Revit-Addins.");
            }
            // Any value below 1 counts as expired: the end day and every later day, given the
            // truncation traced above. The two checks are separate ifs, but their ranges do not
            // overlap, so at most one dialog appears per call.
            if (gg < 1)
            {
                // This dialog shows no count. The caller sees gg below 1 and skips the whole
                // ribbon build, so the tab and all its buttons are missing for this Revit session.
                TaskDialog.Show("Истёк срок действия программы Miratia", "Срок действия программы истёк" +
                    ".\r\nЧтобы избежать появления данного предупреждения обратитесь к разработчику " +
                    "\r\nили удалите программу из папки Revit-Addins." +
                    "\r\nСпасибо за использование программы.");
            }
            // Returns the whole-day count, and values above 7 show nothing. AddRibbonPanel is the
            // only caller in this file and compares the result against 1.
            return gg;
        }

        /// <summary>
        /// Инициализация на запуске
        /// </summary>
        private static void AddRibbonPanel(UIControlledApplication application)
        {
            // The expiry check runs before any file access or ribbon call, so an expired copy
            // neither reads settings nor creates the tab. Security shows its own dialog; this line
            // only acts on the number it returns.
            int security = Security();
            // Returning here still lets OnStartup report success, so Revit loads the add-in
            // without error but with no ribbon entries.
            if (security < 1) return;

            // Location is the full path of this DLL. It is used directly as the assembly path for
            // the support command further down. Its directory locates the sibling command DLLs.
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            // Folder of this DLL: a DLL stored in folder F gives F. The three command DLL paths
            // below are joined onto it, so those files must sit in the same folder as this add-in.
            string executingAssemblyPath = Path.GetDirectoryName(assemblyLocation);

            // ApplicationData gives the per-user roaming folder with no trailing separator, which
            // is why the appended part begins with a backslash. The result is that folder, then
            // the Configurations subfolder, then the settings file name, so each Windows user has
            // a separate file.
            string configurationPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + 
                @"\Miratia\Configurations\appsettings.Miratia.json";
            // When the file is absent, nothing is read and _assemblySettings is not assigned, so
            // it still holds null at first startup. Without the file the tab takes the add-in name
            // and the version label stays empty.
            if (File.Exists(configurationPath))
            {
                // The whole file is read in one call. A read failure, for example a locked file,
                // throws out of AddRibbonPanel and OnStartup because nothing here catches it, and
                // the tab is not created.
                string jsonString = File.ReadAllText(configurationPath);
                // Maps the JSON onto AssemblySettings; only PluginName and PluginVersion are used
                // in this file. Malformed JSON makes Newtonsoft throw, which also ends startup
                // before any tab exists. Properties the type does not declare are ignored by
                // default, and absent ones keep the type's own defaults.
                _assemblySettings = JsonConvert.DeserializeObject<Library.AssemblySettings>(jsonString);
            }
            // Full path of ZaltaLor.dll next to this DLL, held under the name cyneniaNET.
            // Path.Combine supplies the separator. Nothing here checks that the file exists, so a
            // missing DLL only shows up when one of its buttons is pressed.
            string cyneniaNET = Path.Combine(executingAssemblyPath, "ZaltaLor.dll");
            // BIMTools.dll beside this DLL. Every button built with bimTools names a class under
            // the BIMTools.ExtCommands namespace, ending in .Command.
            string bimTools = Path.Combine(executingAssemblyPath, "BIMTools.dll");
            // riRasp points at ZENVOBEX.dll. Every button built with it names a class in the ZENVOBEX
            // namespace.
            string riRasp = Path.Combine(executingAssemblyPath, "ZENVOBEX.dll");

            // Tab name: PluginName when the file was read and that property is not null, otherwise
            // the literal fallback. The same string goes to every CreateRibbonPanel call below, so
            // all panels land on this tab. Despite the variable name, it is a tab caption and not
            // a file path.
            var path = _assemblySettings?.PluginName ?? "Miratia";
            // The tab must exist before panels can be attached to it by name, so this call comes
            // before any CreateRibbonPanel.
            application.CreateRibbonTab(path);
            // Panels appear on the tab in creation order, left to right. This single-line diagram
            // panel comes first and the settings panel created last sits at the right end.
            RibbonPanel ribbonPanelOk = application.CreateRibbonPanel(path, "Однолинейные схемы");
            RibbonPanel ribbonPanelKnk = application.CreateRibbonPanel(path, "Кабельная трасса");
            RibbonPanel ribbonPanelModelWork = application.CreateRibbonPanel(path, "Работа с моделью");
            RibbonPanel ribbonPanelElectricalCircuit = application.CreateRibbonPanel(path, "Электрические цепи");
            RibbonPanel ribbonPanelElightening = application.CreateRibbonPanel(path, "Электроосвещение");
            RibbonPanel ribbonPanelSpecifications = application.CreateRibbonPanel(path, "Спецификация");
            RibbonPanel ribbonPanelUtilites = application.CreateRibbonPanel(path, "Утилиты");
            // Title of the settings panel. With no settings, the null-conditional yields null and
            // the interpolation inserts an empty string, so the title ends with "ver. " and
            // nothing after it. A PluginVersion of X gives the title ending in "ver. X".
            RibbonPanel ribbonPanelSettings = application.CreateRibbonPanel(path, $"Miratia ver. {_assemblySettings?.PluginVersion}");

            #region Ribbon панель Однолинейные схемы
            // The first argument of PushButtonData is the internal item name and the second is the
            // visible caption, which Environment.NewLine splits into two lines. The third and
            // fourth are the DLL path and the full class name, here SyncScheme.SyncSchemeClass in
            // ZaltaLor.dll. Image is the 16-pixel icon and LargeImage the 32-pixel one, both read
            // from resources compiled into the assembly named in the pack URI.
            PushButtonData buttonSyncScheme = new PushButtonData("cmdSyncScheme",
                "Синхронизировать" + System.Environment.NewLine + "схему с планами", cyneniaNET, "SyncScheme.SyncSchemeClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_SyncScheme_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_SyncScheme_32.png")),
                ToolTip = "Нажмите чтобы синхронизировать схему с планом"
            };

            // Help of type Url, which Revit opens when the user presses F1 while the tooltip is
            // shown. Most buttons below repeat this step right after their definition, each with
            // its own address.
            buttonSyncScheme.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/syncronization"));
            // Second member of the synchronization split button. riRasp makes Revit load
            // ZENVOBEX.ExtCommands.ZENVOBEX_SetVvod.Command from ZENVOBEX.dll.
            PushButtonData buttonZENVOBEX_SetVvod = new PushButtonData("cmdSetVvod",
                "Обновить" + System.Environment.NewLine + "информацию о вводе", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_SetVvod.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_SetVvod_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_SetVvod_32.png")),
                ToolTip = "Обновить информацию о вводе в щиток на вводном аппарате."
            };

            buttonZENVOBEX_SetVvod.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/SetVvod"));
            // Calculation command from ZaltaLor.dll. It is added straight to the panel rather than
            // into a group, so it shows at full height with its LargeImage.
            PushButtonData buttonAvCounts = new PushButtonData("cmdAvCounts",
                "Расчёт" + System.Environment.NewLine + "схем", cyneniaNET, "AvCounts.AvCountsClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_AvCounts_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_AvCounts_32.png")),
                ToolTip = "Нажмите чтобы выполнить расчёт электрической схемы"
            };

            buttonAvCounts.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/calculations"));
            // First of a three-item vertical stack. Stacked items show the 16-pixel Image, and
            // this caption has no line break.
            PushButtonData buttonPhase = new PushButtonData("cmdPhase",
                "Фазировка", cyneniaNET, "Phase.PhaseClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_Phase_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_Phase_32.png")),
                ToolTip = "Нажмите чтобы выполнить фазировку щитка"
            };

            buttonPhase.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/phasing"));
            // Middle of the first stack. The internal name cmdRenameElectricalCircuits differs
            // from the class that runs, BIMTools.ExtCommands.BTS_RewriteLoad.Command; only the
            // class string decides what executes.
            PushButtonData buttonBTS_RewriteLoad = new PushButtonData("cmdRenameElectricalCircuits",
                "Переименовать группы", bimTools, "BIMTools.ExtCommands.BTS_RewriteLoad.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_RenameElectricalCircuits_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_RenameElectricalCircuits_32.png")),
                ToolTip = "Нажмите чтобы выполнить нумерацию групп в НКУ"
            };

            buttonBTS_RewriteLoad.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/RenameElectricalCircuits"));
            // Bottom of the first stack, from BIMTools.dll. All three stacked items must be passed
            // together in a single AddStackedItems call, so none of them is added to the panel on
            // its own.
            PushButtonData buttonBTS_AccessoryWrite = new PushButtonData("cmdWriteAccessory",
                "Записать принадлежность", bimTools, "BIMTools.ExtCommands.BTS_AccessoryWrite.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_WriteAccessory_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_WriteAccessory_32.png")),
                ToolTip = "Нажмите чтобы записать принадлежность"
            };

            buttonBTS_AccessoryWrite.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/WriteAccessory"));
            // Top of the second stack; runs Selectivity.SelectivityClass from ZaltaLor.dll.
            PushButtonData buttonSelectivity = new PushButtonData("cmdSelectivity",
                "Селективность", cyneniaNET, "Selectivity.SelectivityClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_Selectivity_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_Selectivity_32.png")),
                ToolTip = "Селективность по участкам"
            };

            buttonSelectivity.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/Selectivity"));
            // Middle of the second stack. The command comes from BIMTools.dll, so the stack mixes
            // items from two DLLs.
            PushButtonData buttonBTS_ResetScheme = new PushButtonData("cmdResetScheme",
                "Обнулить схему", bimTools, "BIMTools.ExtCommands.BTS_ResetScheme.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ResetScheme_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ResetScheme_32.png")),
                ToolTip = "Нажмите чтобы обнулить схему"
            };

            buttonBTS_ResetScheme.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/resetscheme"));
            // Bottom of the second stack; ZaltaLor.dll class BoxDraw.BoxDrawClass.
            PushButtonData buttonBoxDraw = new PushButtonData("cmdBoxDraw",
                "Нарисовать схему щита", cyneniaNET, "BoxDraw.BoxDrawClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_BoxDraw_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_BoxDraw_32.png")),
                ToolTip = "Нажмите чтобы создать схему щитка или панели"
            };

            buttonBoxDraw.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/createscheme"));
            // The variable carries a ZENVOBEX prefix, but the button uses cyneniaNET with
            // ShortCircuit.ShortCircuitClass, so it loads from ZaltaLor.dll. It is the first
            // member of the other-calculations split button.
            PushButtonData buttonZENVOBEX_TKZ = new PushButtonData("cmdShortCircuit",
                "Токи КЗ", cyneniaNET, "ShortCircuit.ShortCircuitClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_ShortCircuit_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_ShortCircuit_32.png")),
                ToolTip = "Расчёт токов короткого замыкания"
            };

            buttonZENVOBEX_TKZ.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/shortcircuit"));
            // Current transformer check from ZENVOBEX.dll, second member of the other-calculations
            // group.
            PushButtonData buttonZENVOBEX_TT = new PushButtonData("cmdTT",
                "Проверить ТТ", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_TT.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_TT_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_TT_32.png")),
                ToolTip = "Проверить трансформатор тока"
            };

            buttonZENVOBEX_TT.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example"));
            // Reactive power compensation, also a ZENVOBEX.dll command. The caption is split over
            // two lines by Environment.NewLine.
            PushButtonData buttonZENVOBEX_Compensation = new PushButtonData("cmdCompensation",
                "Компенсация" + System.Environment.NewLine + "реактивной мощности", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_Compensation.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_Compensation_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_Compensation_32.png")),
                ToolTip = "Компенсация реактивной мощности"
            };

            buttonZENVOBEX_Compensation.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example"));
            // The variable name says ZENVOBEX, but the assembly is bimTools and the class is in the
            // BIMTools namespace, so this command runs from BIMTools.dll. The same holds for the
            // next two buttons.
            PushButtonData buttonZENVOBEX_LoadCollection = new PushButtonData("cmdCollectLoads",
                "Собрать" + System.Environment.NewLine + "нагрузки", bimTools, "BIMTools.ExtCommands.BTS_LoadCollection.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_CollectLoads_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_CollectLoads_32.png")),
                ToolTip = "Сбор нагрузок по участкам"
            };

            buttonZENVOBEX_LoadCollection.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/CollectLoads"));
            // Fifth member of the other-calculations group. Its tooltip mentions moving between a
            // panel on the diagram and the same panel on the plan, in both directions.
            PushButtonData buttonZENVOBEX_GoToThePanel = new PushButtonData("cmdGoToThePanel",
                "Перейти" + System.Environment.NewLine + "к щиту", bimTools, "BIMTools.ExtCommands.BTS_GoToThePanel.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_GoToThePanel_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_GoToThePanel_32.png")),
                ToolTip = "Переход от щита/панели на схеме к щиту/панели на плане и наоборот."
            };

            buttonZENVOBEX_GoToThePanel.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/gotothepanel"));
            // The tooltip joins three strings. The \n\n pair leaves a blank line between the
            // description and the last sentence in the tooltip box. The $ prefixes contain no
            // placeholders, so they do not change the text.
            PushButtonData buttonZENVOBEX_PanelInformation = new PushButtonData("cmdPanelInformation",
                "Вставить" + System.Environment.NewLine + "информацию о НКУ", bimTools, "BIMTools.ExtCommands.BTS_PanelInformation.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_PanelInformation_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_PanelInformation_32.png")),
                ToolTip = "Команда позволяет разместить текстовую информацию о содержимом щита/панели, месте размещения и др." +
                $"\n\n" +
                $"Информация об НКУ на чертёжных видах."
            };

            buttonZENVOBEX_PanelInformation.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/panelinformation"));
            // The caption breaks after its fourth word. The internal name is the class stem with a
            // cmd prefix, and the class runs from BIMTools.dll.
            PushButtonData buttonBTS_DeletingEmptyLinesInTheShieldDiagram = new PushButtonData("cmdBTS_DeletingEmptyLinesInTheShieldDiagram",
                "Удалить пустые строки" + System.Environment.NewLine + "в схеме щита", bimTools, "BIMTools.ExtCommands.BTS_DeletingEmptyLinesInTheShieldDiagram.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_DeletingEmptyLinesInTheShieldDiagram_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_DeletingEmptyLinesInTheShieldDiagram_32.png")),
                ToolTip = "Удаляет в принципиальной схеме щита/панели пустые строки, создавая правильный порядок в нумерации электрических цепей."
            };

            buttonBTS_DeletingEmptyLinesInTheShieldDiagram.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/deletingemptylines"));
            // Last member of the other-calculations group: conduit diameter selection from
            // ZENVOBEX.dll.
            PushButtonData buttonZENVOBEX_SelectConduit = new PushButtonData("cmdSelectConduit",
                "Подобрать" + System.Environment.NewLine + "диаметр трубы", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_SelectConduit.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_SelectConduit_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_SelectConduit_32.png")),
                ToolTip = "Команда подбирает диаметр трубы в зависимости от выбранного кабеля."
            };

            buttonZENVOBEX_SelectConduit.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/"));
            // SplitButtonData takes an internal name and a label. The label is shown only where
            // the split button itself needs text, because its face takes the look of a member
            // button.
            SplitButtonData splitButtonSyncData = new SplitButtonData("SplitButtonData_p1_0", "Синхронизации");
            // AddItem returns a RibbonItem, and the as-cast gives the SplitButton that accepts
            // members. Members must be added after the split button is on the panel, and they
            // appear in the order added, so SyncScheme is first.
            SplitButton splitButtonSync = ribbonPanelOk.AddItem(splitButtonSyncData) as SplitButton;
            splitButtonSync.AddPushButton(buttonSyncScheme);
            splitButtonSync.AddPushButton(buttonZENVOBEX_SetVvod);
            // With this set, the split button's face follows the last command the user ran from it
            // instead of always showing the first member.
            splitButtonSync.IsSynchronizedWithCurrentItem = true;
            // A large standalone button placed to the right of the sync group, since panel items
            // appear in the order they are added.
            ribbonPanelOk.AddItem(buttonAvCounts);
            // AddStackedItems takes two or three items and stacks them vertically in one column.
            // Here each call passes three, so the panel gets two columns of three small buttons.
            ribbonPanelOk.AddStackedItems(buttonPhase, buttonBTS_RewriteLoad, buttonBTS_AccessoryWrite);
            ribbonPanelOk.AddStackedItems(buttonSelectivity, buttonBTS_ResetScheme, buttonBoxDraw);

            SplitButtonData splitButtonCalculateOthersData = new SplitButtonData("SplitButtonData_p1_1", "Другие расчёты");
            // The second split button is added last, so it sits at the right end of this panel and
            // holds the eight commands defined above, from all three DLLs.
            SplitButton splitButtonCalculateOthers = ribbonPanelOk.AddItem(splitButtonCalculateOthersData) as SplitButton;
            splitButtonCalculateOthers.AddPushButton(buttonZENVOBEX_TKZ);
            splitButtonCalculateOthers.AddPushButton(buttonZENVOBEX_TT);
            splitButtonCalculateOthers.AddPushButton(buttonZENVOBEX_Compensation);
            splitButtonCalculateOthers.AddPushButton(buttonZENVOBEX_LoadCollection);
            splitButtonCalculateOthers.AddPushButton(buttonZENVOBEX_GoToThePanel);
            splitButtonCalculateOthers.AddPushButton(buttonZENVOBEX_PanelInformation);
            splitButtonCalculateOthers.AddPushButton(buttonBTS_DeletingEmptyLinesInTheShieldDiagram);
            splitButtonCalculateOthers.AddPushButton(buttonZENVOBEX_SelectConduit);
            // Set after all eight members are added, so the face shows whichever of them was used
            // most recently.
            splitButtonCalculateOthers.IsSynchronizedWithCurrentItem = true;
            #endregion
            #region Ribbon панель Кабельная трасса
            // First member of the cable route group: cable length calculation from ZENVOBEX.dll.
            // The tooltip tells the user that electrical circuits must already exist in the model.
            PushButtonData buttonZENVOBEX_KnkCalculateCableLengths = new PushButtonData("cmdKnkCalculateCableLengths",
                "Рассчитать" + System.Environment.NewLine + "длины кабелей", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_KnkCalculateCableLengths.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_KnkCalculateCableLengths_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_KnkCalculateCableLengths_32.png")),
                ToolTip = "Рассчитывается длина кабельных линий. Для расчёта необходимо создать электрические цепи в модели. Итоговый результат это общая длина проводника и способы прокладки, значения записываются в параметры электрической цепи."
            };

            buttonZENVOBEX_KnkCalculateCableLengths.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/KnkCalculateCableLengths"));
            // Creates paths from circuit elements to the nearest tray or duct, per its tooltip. It
            // is paired with the delete command defined next, and both run from ZENVOBEX.dll.
            PushButtonData buttonZENVOBEX_KnkCreatePaths = new PushButtonData("cmdKnkCreatePaths",
                "Создать" + System.Environment.NewLine + "пути до трассы", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_KnkCreatePaths.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_KnkCreatePaths_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_KnkCreatePaths_32.png")),
                ToolTip = "Создаются кратчайшие пути от всех элементов цепи до ближайшего кабельного лотка или короба."
            };

            buttonZENVOBEX_KnkCreatePaths.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/KnkCreatePaths"));
            // Counterpart of the create command above, added right after it in the group, so the
            // two sit side by side in the list.
            PushButtonData buttonZENVOBEX_KnkDeletePaths = new PushButtonData("cmdKnkDeletePaths",
                "Удалить" + System.Environment.NewLine + "пути до трассы", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_KnkDeletePaths.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_KnkDeletePaths_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_KnkDeletePaths_32.png")),
                ToolTip = "Удаляются кратчайшие пути от всех элементов цепи до ближайшего кабельного лотка или короба."
            };

            buttonZENVOBEX_KnkDeletePaths.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/KnkDeletePaths"));
            // The icons use ZENVOBEX_ resource names, but the command runs from BIMTools.dll. The
            // image names only have to match files in the Resources folder, not the DLL that runs
            // the command.
            PushButtonData buttonZENVOBEX_KnkShowPath = new PushButtonData("cmdKnkShowPath",
                "Показать" + System.Environment.NewLine + "трассу", bimTools, "BIMTools.ExtCommands.BTS_KnkShowPath.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_KnkShowPath_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_KnkShowPath_32.png")),
                ToolTip = "Выделяются цветом все элементы на активных видах принадлежащие к трассе электрической цепи. Также выбор можно производить из схем."
            };

            buttonZENVOBEX_KnkShowPath.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/KnkShowPath"));
            // Its tooltip warns that route parameter values in trays and circuits are reset across
            // the whole model. The command is in BIMTools.dll.
            PushButtonData buttonBTS_KnkClearPaths = new PushButtonData("cmdKnkClearPaths",
                "Очистить" + System.Environment.NewLine + "трассы", bimTools, "BIMTools.ExtCommands.BTS_KnkClearPaths.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_KnkClearPaths_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_KnkClearPaths_32.png")),
                ToolTip = "Значения параметров в кабеленесущих конструкциях и электрических цепях будут обнулены во всей модели."
            };

            buttonBTS_KnkClearPaths.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/KnkClearPaths"));
            // Writes chosen circuit numbers into cable trays or ducts, per the tooltip. The
            // variable has no BTS or ZENVOBEX prefix, but bimTools shows it comes from
            // BIMTools.dll.
            PushButtonData buttonKnkSetElectricalCircuit = new PushButtonData("cmdKnkSetElectricalCircuit",
                "Записать" + System.Environment.NewLine + "номера цепей в лоток", bimTools, "BIMTools.ExtCommands.BTS_KnkSetElectricalCircuit.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_KnkSetElectricalCircuit_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_KnkSetElectricalCircuit_32.png")),
                ToolTip = "Записывает выбранные номера цепей из семейств аппаратов или кабеля на схемах в кабельные лотки или короба."
            };

            buttonKnkSetElectricalCircuit.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/KnkSetElectricalCircuit"));
            // Tray fill calculation from BIMTools.dll, seventh member of the cable route group.
            PushButtonData buttonKnkCalculateOccupancy = new PushButtonData("cmdKnkCalculateOccupancy",
                "Рассчитать" + System.Environment.NewLine + "заполняемость лотков", bimTools, "BIMTools.ExtCommands.BTS_KnkCalculateOccupancy.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_KnkCalculateOccupancy_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_KnkCalculateOccupancy_32.png")),
                ToolTip = "Рассчитывается заполняемость, объём горючей массы и вес участка кабельных лотков."
            };

            buttonKnkCalculateOccupancy.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/KnkCalculateOccupancy"));
            // Tray section drawing command, from BIMTools.dll.
            PushButtonData buttonKnkCreateSection = new PushButtonData("cmdKnkCreateSection",
                "Создать сечение" + System.Environment.NewLine + "кабельного лотка", bimTools, "BIMTools.ExtCommands.BTS_KnkCreateSection.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_KnkCreateSection_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_KnkCreateSection_32.png")),
                ToolTip = "Команда создаёт сечение кабельного лотка на котором показана раскладка проводников."
            };

            buttonKnkCreateSection.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/KnkCreateSection"));
            // The tooltip names a parameter and an annotation family file by quoting them. The
            // escaped quotes (\") put literal quote marks into the string.
            PushButtonData buttonKnkCalculateLengthsByLayingMethods = new PushButtonData("cmdKnkCalculateLengthsByLayingMethods",
                "Рассчитать длины" + System.Environment.NewLine + "по способам прокладки", bimTools, "BIMTools.ExtCommands.BTS_KnkCalculateLengthsByLayingMethods.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_KnkCalculateLengthsByLayingMethods_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_KnkCalculateLengthsByLayingMethods_32.png")),
                ToolTip = "Команда группирует и суммирует длины проложенных кабеленесущих конструкций. Данные собираются из параметра <Способ прокладки> в семействе \"CYNENIA_Кабель.rfa\", который размещён на чертёжных видах."
            };

            buttonKnkCalculateLengthsByLayingMethods.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/KnkCalculateLengthsByLayingMethods"));
            // Last member of the cable route group, from ZENVOBEX.dll.
            PushButtonData buttonZENVOBEX_KnkSplit = new PushButtonData("cmdKnkSplit",
                "Разделить номера цепей" + System.Environment.NewLine + "в КНК по разделам", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_KnkSplit.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_KnkSplit_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_KnkSplit_32.png")),
                ToolTip = "Команда позволяет разделить кабельные линии проложенные в лотке или коробе на линии освещения и электрооборудования."
            };

            buttonZENVOBEX_KnkSplit.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/"));
            SplitButtonData splitButtonKnkData = new SplitButtonData("SplitButtonData_p2_1", "Кабельная трасса");
            // The only item on the cable route panel. The cast SplitButton receives all ten
            // commands in the order listed below.
            SplitButton splitButtonKnk = ribbonPanelKnk.AddItem(splitButtonKnkData) as SplitButton;
            splitButtonKnk.AddPushButton(buttonZENVOBEX_KnkCalculateCableLengths);
            splitButtonKnk.AddPushButton(buttonZENVOBEX_KnkCreatePaths);
            splitButtonKnk.AddPushButton(buttonZENVOBEX_KnkDeletePaths);
            splitButtonKnk.AddPushButton(buttonZENVOBEX_KnkShowPath);
            splitButtonKnk.AddPushButton(buttonBTS_KnkClearPaths);
            splitButtonKnk.AddPushButton(buttonKnkSetElectricalCircuit);
            splitButtonKnk.AddPushButton(buttonKnkCalculateOccupancy);
            splitButtonKnk.AddPushButton(buttonKnkCreateSection);
            splitButtonKnk.AddPushButton(buttonKnkCalculateLengthsByLayingMethods);
            splitButtonKnk.AddPushButton(buttonZENVOBEX_KnkSplit);
            // The group's face tracks the last used cable route command.
            splitButtonKnk.IsSynchronizedWithCurrentItem = true;
            #endregion
            #region Ribbon панель Работа с моделью
            // First of five BIMTools.dll commands on the model work panel. This caption has no
            // line break, so it shows on a single line.
            PushButtonData buttonBTS_Parameterization = new PushButtonData("cmdParameterization",
                "Параметризация", bimTools, "BIMTools.ExtCommands.BTS_Parameterization.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_Parameterization_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_Parameterization_32.png")),
                ToolTip = "Команда заполняет параметры выбранные пользователем во всей модели."
            };

            buttonBTS_Parameterization.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/parameterization"));
            // Fire-protection box command from BIMTools.dll; internal name cmdCreateOkk.
            PushButtonData buttonBTS_Okk = new PushButtonData("cmdCreateOkk",
                "Огнезащитный" + System.Environment.NewLine + "короб", bimTools, "BIMTools.ExtCommands.BTS_Okk.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_CreateOkk_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_CreateOkk_32.png")),
                ToolTip = "Создание огнезащитного кабельного короба"
            };

            buttonBTS_Okk.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/fireretardantbox"));
            // The variable is named buttonBTS_Model, while the internal name is cmdGetTask and the
            // class is BTS_GetTask. The tooltip text is assembled from three pieces with a blank
            // line between the summary and the details.
            PushButtonData buttonBTS_Model = new PushButtonData("cmdGetTask",
                "Получить" + System.Environment.NewLine + "задание", bimTools, "BIMTools.ExtCommands.BTS_GetTask.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_GetTask_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_GetTask_32.png")),
                ToolTip = "Команда позволяет собирать нагрузки из связанных файлов." +
                $"\n\n" +
                $"После выбора пользователем связанного файла, на месте оборудования в текущем файле устанавливается специальное семейство и в него копируются данные из оборудования в связанном файле."
            };

            buttonBTS_Model.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/gettask"));
            // Splits a frame element into parts and groups them, per the tooltip; the command is
            // in BIMTools.dll.
            PushButtonData buttonBTS_SplitSmartFrame = new PushButtonData("cmdSplitSmartFrame",
                "Разделить" + System.Environment.NewLine + "Смарт-рамку", bimTools, "BIMTools.ExtCommands.BTS_SplitSmartFrame.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_SplitSmartFrame_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_SplitSmartFrame_32.png")),
                ToolTip = "Разделяет Смарт-рамку на составляющие компоненты и объединяя их в группу."
            };

            buttonBTS_SplitSmartFrame.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/SplitSmartFrame"));
            // The tooltip restricts processing to detail lines whose names contain one of two
            // quoted words. That filtering, if any, happens inside the BIMTools command, not in
            // this file.
            PushButtonData buttonBTS_ReplaceDetailLines = new PushButtonData("cmdReplaceDetailLines",
                "Заменить" + System.Environment.NewLine + "линии детализации", bimTools, "BIMTools.ExtCommands.BTS_ReplaceDetailLines.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ReplaceDetailLines_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ReplaceDetailLines_32.png")),
                ToolTip = "Команда позволяет разместить семейства умной линии по нарисованной траектории линии детализации, для обработки попадают линии, в наименовании которых содержится “Линия” или “Поток”."
            };

            buttonBTS_ReplaceDetailLines.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/ReplaceDetailLinesHelpLink"));
            SplitButtonData splitButtonData_p3_1 = new SplitButtonData("splitButtonData_p3_1", "Работа с моделью");
            // The only item on the model work panel. Its members are added in definition order
            // below.
            SplitButton splitButton_p3_1 = ribbonPanelModelWork.AddItem(splitButtonData_p3_1) as SplitButton;
            splitButton_p3_1.AddPushButton(buttonBTS_Parameterization);
            splitButton_p3_1.AddPushButton(buttonBTS_Okk);
            splitButton_p3_1.AddPushButton(buttonBTS_Model);
            splitButton_p3_1.AddPushButton(buttonBTS_SplitSmartFrame);
            splitButton_p3_1.AddPushButton(buttonBTS_ReplaceDetailLines);
            splitButton_p3_1.IsSynchronizedWithCurrentItem = true;
            #endregion
            #region Ribbon панель Электрические цепи
            // First of six commands on the electrical circuits panel, from BIMTools.dll. The long
            // tooltip is a single string literal with no line breaks.
            PushButtonData buttonBTS_SetElectricalCircuit = new PushButtonData("cmdSetElectricalCircuit",
                "Назначить" + System.Environment.NewLine + "цепь", bimTools, "BIMTools.ExtCommands.BTS_SetElectricalCircuit.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_SetElectricalCircuit_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_SetElectricalCircuit_32.png")),
                ToolTip = "Назначение выбранным элементам электрическую цепь из списка. Выберите элементы подключенные к разным электрическим цепям, а так же элементы без цепи, но имеющие электрический коннектор. Полученному набору элементов назначьте электрическую цепь выбрав из списка цепей уже существующие в проекте."
            };

            buttonBTS_SetElectricalCircuit.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/setelectricalcircuit"));
            // Writes circuits into a line-based family, per the tooltip; the command is in
            // BIMTools.dll.
            PushButtonData buttonBTS_SetElectricalCircuitsInLine = new PushButtonData("cmdSetElectricalCircuitsInLine",
                "Записать" + System.Environment.NewLine + "цепи в линию", bimTools, "BIMTools.ExtCommands.BTS_SetElectricalCircuitsInLine.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_SetElectricalCircuitsInLine_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_SetElectricalCircuitsInLine_32.png")),
                ToolTip = "Команда позволяет работать со специальным семейством на основе линии. Семейство используется одновременно для оформления (линия в лотке, линия в трубе и т.д.), а также позволяет подключать его в электрические цепи и записывать номера групп."
            };

            buttonBTS_SetElectricalCircuitsInLine.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/SetElectricalCircuitsInLine"));
            // Adds each selected element's circuit and all of that circuit's elements to the
            // selection, per the tooltip.
            PushButtonData buttonBTS_SelectElementsWithElectricalCircuits = new PushButtonData("cmdSelectElementsWithElectricalCircuits",
                "Выбрать" + System.Environment.NewLine + "элементы и цепи", bimTools, "BIMTools.ExtCommands.BTS_SelectElementsWithElectricalCircuits.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_SelectElementsWithElectricalCircuits_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_SelectElementsWithElectricalCircuits_32.png")),
                ToolTip = "Дополняет выбор, добавляя в него электрическую цепь и все элементы входящие в её состав."
            };

            buttonBTS_SelectElementsWithElectricalCircuits.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/selectelementswithelectricalcircuits"));
            // Creates a user-defined circuit path. The command is paired with the removal command
            // that follows, and both are in BIMTools.dll.
            PushButtonData buttonBTS_CreateUserModeCircuit = new PushButtonData("cmdCreateUserModeCircuit",
                "Создать" + System.Environment.NewLine + "пользоват. режим", bimTools, "BIMTools.ExtCommands.BTS_CreateUserModeCircuit.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_CreateUserModeCircuit_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_CreateUserModeCircuit_32.png")),
                ToolTip = "Команда позволяет создать пользовательскую траекторию цепи с учётом кабеленесущих конструкций которые укажет пользователь (кабельные лотки, короба)"
            };

            buttonBTS_CreateUserModeCircuit.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/CreateUserModeCircuitHelpLink"));
            // Removes the user mode from a chosen circuit, per the tooltip, and is listed right
            // after the creating command.
            PushButtonData buttonBTS_RemoveUserModeCircuit = new PushButtonData("cmdRemoveUserModeCircuit",
                "Удалить" + System.Environment.NewLine + "пользоват. режим", bimTools, "BIMTools.ExtCommands.BTS_RemoveUserModeCircuit.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_RemoveUserModeCircuit_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_RemoveUserModeCircuit_32.png")),
                ToolTip = "Команда позволяет удалять пользовательский режим из выбранной электрической цепи."
            };

            buttonBTS_RemoveUserModeCircuit.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/RemoveUserModeCircuitHelpLink"));
            // The blank line between the constructor call and the brace does not matter: the
            // initializer still applies to this one object. This is the only ZENVOBEX.dll command
            // in the group.
            PushButtonData buttonZENVOBEX_ChangeVoltage = new PushButtonData("cmdChangeVoltage",
                "Изменить" + System.Environment.NewLine + "напряжение цепи", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_ChangeVoltage.Command")

            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_ChangeVoltage_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_ChangeVoltage_32.png")),
                ToolTip = "Команда позволяет изменить напряжение подключенной электрической цепи."
            };

            buttonZENVOBEX_ChangeVoltage.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/ChangeVoltage"));
            SplitButtonData splitButtonData_p4_1 = new SplitButtonData("SplitButtonData_p4_1", "Электрические цепи");
            // The only item on the electrical circuits panel. It holds six members and tracks the
            // last one used.
            SplitButton splitButton_p4_1 = ribbonPanelElectricalCircuit.AddItem(splitButtonData_p4_1) as SplitButton;
            splitButton_p4_1.AddPushButton(buttonBTS_SetElectricalCircuit);
            splitButton_p4_1.AddPushButton(buttonBTS_SetElectricalCircuitsInLine);
            splitButton_p4_1.AddPushButton(buttonBTS_SelectElementsWithElectricalCircuits);
            splitButton_p4_1.AddPushButton(buttonBTS_CreateUserModeCircuit);
            splitButton_p4_1.AddPushButton(buttonBTS_RemoveUserModeCircuit);
            splitButton_p4_1.AddPushButton(buttonZENVOBEX_ChangeVoltage);
            splitButton_p4_1.IsSynchronizedWithCurrentItem = true;
            #endregion
            #region Ribbon панель Электроосвещение
            // Export of spaces from BIMTools.dll. The tooltip says the command works on plans and
            // writes a file with an .stf extension named after the project.
            PushButtonData buttonBTS_ExportDx = new PushButtonData("cmdExportDx",
                "Экспорт" + System.Environment.NewLine + "в DIALux", bimTools, "BIMTools.ExtCommands.BTS_ExportDx.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ExportDx_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ExportDx_32.png")),
                ToolTip = $"Экспортирует пространства в DIALux.\n\n" +
                $"Команда работает на планах, при экспорте создаётся файл<Название_проекта.stf>."
            };

            buttonBTS_ExportDx.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/exportdx"));
            // The import counterpart from BIMTools.dll. The tooltip describes matching imported
            // light data files against luminaire families, with a manual choice when no match is
            // found.
            PushButtonData buttonBTS_ImportDx = new PushButtonData("cmdImportDx",
                "Импорт" + System.Environment.NewLine + "из DIALux", bimTools, "BIMTools.ExtCommands.BTS_ImportDx.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ImportDx_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ImportDx_32.png")),
                ToolTip = "Переносит расстановку осветительных приборов из DIALux evo в Revit." +
                $"\n\n" +
                $"Команда работает на планах, при импорте сопоставляет .ies-файл из DIALux evo и семейство светильника в Revit, если совпадений нет позволяет выбрать семейство осветительного прибора пользователю."
            };

            buttonBTS_ImportDx.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/importdx"));
            // This button reuses the SEP_SpreadEvenly images. It therefore looks the same as the
            // next button while running a different class from BIMTools.dll; the caption adds the
            // word Beta to tell them apart.
            PushButtonData buttonSEP_PlaceLuminaires = new PushButtonData("cmdPlaceLuminaires",
                "Расставить" + System.Environment.NewLine + "светильники Beta", bimTools, "BIMTools.ExtCommands.BTS_PlaceLuminaires.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_SpreadEvenly_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_SpreadEvenly_32.png")),
                ToolTip = "Расстановка осветительных приборов, датчиков, спринклеров, пожарных датчиков и пр."
            };

            buttonSEP_PlaceLuminaires.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example"));
            // The ZaltaLor.dll placement command, using SpreadEvenly.SpreadEvenlyClass with the
            // same icons as the button above.
            PushButtonData buttonSpreadEvenly = new PushButtonData("cmdSpreadEvenly",
                "Расставить" + System.Environment.NewLine + "светильники", cyneniaNET, "SpreadEvenly.SpreadEvenlyClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_SpreadEvenly_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_SpreadEvenly_32.png")),
                ToolTip = "Нажмите чтобы расставить семейства"
            };

            buttonSpreadEvenly.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/spreadevenly"));
            // The tooltip lists the five element categories the command accepts, each on its own
            // line after \n and indentation spaces.
            PushButtonData buttonBTS_InsertElementBetweenTwoPoints = new PushButtonData("cmdInsertElementBetweenTwoPoints",
                "Поставить по" + System.Environment.NewLine + "двум точкам", bimTools, "BIMTools.ExtCommands.BTS_InsertElementBetweenTwoPoints.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_InsertElementBetweenTwoPoints_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_InsertElementBetweenTwoPoints_32.png")),
                ToolTip = $"Расставляет выбранный элемент между двумя указанными точками с сохранением значения в параметре \"Смещение\"" +
                $"\n\n" +
                $"Категории с которыми работает программа:" +
                $"\n    - Выключатели" +
                $"\n    - Осветительные приборы" +
                $"\n    - Электрические приборы" +
                $"\n    - Электрооборудование" +
                $"\n    - Обобщённые модели"
            };

            buttonBTS_InsertElementBetweenTwoPoints.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/insertelementbetweentwopoints"));
            // Illumination check from ZaltaLor.dll, fourth member of the lighting group.
            PushButtonData buttonSEP_IlluminationCheck = new PushButtonData("cmdIlluminationCheck",
                "Проверить" + System.Environment.NewLine + "освещённость", cyneniaNET, "IlluminationCheck.IlluminationCheckClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_IlluminationCheck_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_IlluminationCheck_32.png")),
                ToolTip = "Нажмите чтобы проверить освещённость"
            };

            buttonSEP_IlluminationCheck.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/illuminationcheck"));
            // Rotates selected fixtures by 180°, per the tooltip; the command is in BIMTools.dll.
            PushButtonData buttonBTS_ReverseLightingFixtures = new PushButtonData("cmdReverseLightingFixtures",
                "Перевернуть" + System.Environment.NewLine + "светильники", bimTools, "BIMTools.ExtCommands.BTS_ReverseLightingFixtures.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ReverseLightingFixtures_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ReverseLightingFixtures_32.png")),
                ToolTip = "Выберите светильники которые нужно перевернуть на 180°."
            };

            buttonBTS_ReverseLightingFixtures.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/reverselightingfixtures"));
            SplitButtonData splitButtonData_p5_1 = new SplitButtonData("splitButtonData_p5_1", "Работа с DiaLux");
            // The first lighting split button holds only the export and import commands.
            SplitButton splitButton_p5_1 = ribbonPanelElightening.AddItem(splitButtonData_p5_1) as SplitButton;
            splitButton_p5_1.AddPushButton(buttonBTS_ExportDx);
            splitButton_p5_1.AddPushButton(buttonBTS_ImportDx);
            SplitButtonData splitButtonData_p5_2 = new SplitButtonData("splitButtonData_p5_2", "Работа с освещением");
            // The second lighting split button is added to the right of the first.
            SplitButton splitButton_p5_2 = ribbonPanelElightening.AddItem(splitButtonData_p5_2) as SplitButton;
            // buttonSpreadEvenly is added before buttonSEP_PlaceLuminaires even though it is
            // defined after it, so the ZaltaLor.dll placement command is the first member.
            splitButton_p5_2.AddPushButton(buttonSpreadEvenly);
            splitButton_p5_2.AddPushButton(buttonSEP_PlaceLuminaires);
            splitButton_p5_2.AddPushButton(buttonBTS_InsertElementBetweenTwoPoints);
            splitButton_p5_2.AddPushButton(buttonSEP_IlluminationCheck);
            splitButton_p5_2.AddPushButton(buttonBTS_ReverseLightingFixtures);
            // The face of the lighting work group follows the last command used from it.
            splitButton_p5_2.IsSynchronizedWithCurrentItem = true;
            #endregion
            #region Ribbon панель Спецификация
            // Specification command from ZaltaLor.dll. It is later added on its own as a large
            // button.
            PushButtonData buttonSEP_Specification = new PushButtonData("cmdSpecification",
                "Спецификация", cyneniaNET, "Specification.SpecificationClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_Specification_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_Specification_32.png")),
                ToolTip = "Нажмите чтобы составить спецификацию"
            };

            buttonSEP_Specification.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/specification"));
            // Manufacturer selection from ZaltaLor.dll, first member of the specification split
            // button.
            PushButtonData buttonSEP_ManufacturerSelect = new PushButtonData("cmdManufacturerSelect",
                "Выбрать" + System.Environment.NewLine + "производителя", cyneniaNET, "ManufacturerSelect.ManufacturerSelectClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_ManufacturerSelect_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_ManufacturerSelect_32.png")),
                ToolTip = "Выбрать производителя"
            };

            buttonSEP_ManufacturerSelect.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/manufacturerselect"));
            // Panel size selection from BIMTools.dll. The variable has no BTS or ZENVOBEX prefix,
            // but its class is under BIMTools.ExtCommands.
            PushButtonData buttonSelectionElectricalPanels = new PushButtonData("cmdSelectionElectricalPanels",
                "Подобрать" + System.Environment.NewLine + "щит", bimTools, "BIMTools.ExtCommands.BTS_SelectionElectricalPanels.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_SelectionElectricalPanels_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_SelectionElectricalPanels_32.png")),
                ToolTip = "Подбирает необходимый типоразмер щита из установленного семейства на плане по данным полученные из щита на схеме."
            };

            buttonSelectionElectricalPanels.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/selectionelectricalpanels"));
            // Cable manufacturer selection from ZaltaLor.dll. The help address differs from the
            // command name.
            PushButtonData buttonSEP_ManufacturerSelectCable = new PushButtonData("cmdManufacturerSelectCable",
                "Подобрать" + System.Environment.NewLine + "кабели", cyneniaNET, "ManufacturerSelectCable.ManufacturerSelectCableClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_ManufacturerSelectCable_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_ManufacturerSelectCable_32.png")),
                ToolTip = "Выбрать производителя кабелей"
            };

            buttonSEP_ManufacturerSelectCable.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/wireselect"));
            // Highlights a specification element in the model, per the tooltip; ZaltaLor.dll class
            // ShowElementsForSpec.ShowElementsForSpecClass.
            PushButtonData buttonSEP_ShowElementsForSpec = new PushButtonData("cmdShowElementsForSpec",
                "Выделить" + System.Environment.NewLine + "в модели", cyneniaNET, "ShowElementsForSpec.ShowElementsForSpecClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_ShowElementsForSpec_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_ShowElementsForSpec_32.png")),
                ToolTip = "Показать выделенный элемент в модели"
            };

            buttonSEP_ShowElementsForSpec.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/showinmodel"));
            // Export from a schedule to a spreadsheet. It is paired with the import command
            // defined next, and both are in BIMTools.dll.
            PushButtonData buttonBTS_ExportExcel = new PushButtonData("cmdExportExcel",
                "Экспорт" + System.Environment.NewLine + "в Excel", bimTools, "BIMTools.ExtCommands.BTS_ExportExcel.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ExportExcel_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ExportExcel_32.png")),
                ToolTip = "Экспорт данных из ведомости в таблицу Excel"
            };

            buttonBTS_ExportExcel.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/exporttoexcel"));
            // The tooltip limits the import to the first nine spreadsheet columns and requires an
            // existing drafting view.
            PushButtonData buttonBTS_ImportExcel = new PushButtonData("cmdImportExcel",
                "Импорт" + System.Environment.NewLine + "из Excel", bimTools, "BIMTools.ExtCommands.BTS_ImportExcel.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ImportExcel_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ImportExcel_32.png")),
                ToolTip = "Импорт данных из первых 9-ти столбцов таблицы Excel на уже созданный чертёжный вид."
            };

            buttonBTS_ImportExcel.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/importexcel"));
            // Specification is added first as a standalone large button. The split button with the
            // other six commands follows to its right.
            ribbonPanelSpecifications.AddItem(buttonSEP_Specification);
            SplitButtonData splitButtonData_p6_1 = new SplitButtonData("splitButtonData_p6_1", "Спецификация");
            // The split button's internal name differs from the panel's only in case and suffix;
            // its label repeats the panel title.
            SplitButton splitButton_p6_1 = ribbonPanelSpecifications.AddItem(splitButtonData_p6_1) as SplitButton;
            splitButton_p6_1.AddPushButton(buttonSEP_ManufacturerSelect);
            splitButton_p6_1.AddPushButton(buttonSelectionElectricalPanels);
            splitButton_p6_1.AddPushButton(buttonSEP_ManufacturerSelectCable);
            splitButton_p6_1.AddPushButton(buttonSEP_ShowElementsForSpec);
            splitButton_p6_1.AddPushButton(buttonBTS_ExportExcel);
            splitButton_p6_1.AddPushButton(buttonBTS_ImportExcel);
            splitButton_p6_1.IsSynchronizedWithCurrentItem = true;
            #endregion
            #region Ribbon панель Утилиты
            // Like the other cyneniaNET buttons, this one loads its class from ZaltaLor.dll.
            PushButtonData buttonSEP_ParamtextreplaceClass = new PushButtonData("cmdParamtextreplace",
                "Заменить" + System.Environment.NewLine + "текст в параметрах", cyneniaNET, "Paramtextreplace.ParamtextreplaceClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_Paramtextreplace_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_Paramtextreplace_32.png")),
                ToolTip = "Поиск и замена выбранных параметров в выбранных семействах"
            };

            buttonSEP_ParamtextreplaceClass.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/Paramtextreplace"));
            // Writes the same parameters into several families, per the tooltip. The class is
            // SimilarParams.SimilarParamsClass in ZaltaLor.dll.
            PushButtonData buttonSEP_SimilarParamsClass = new PushButtonData("cmdSimilarParams",
                "Одинаковые" + System.Environment.NewLine + "параметры", cyneniaNET, "SimilarParams.SimilarParamsClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_SimilarParams_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_SimilarParams_32.png")),
                ToolTip = "Запись одинаковых параметров в разные семейства"
            };

            buttonSEP_SimilarParamsClass.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/SimilarParams"));
            // The class name for this button is ALength.OverLength. It must exist in ZaltaLor.dll
            // under exactly that namespace and type name.
            PushButtonData buttonWP_RevitPlagin_OverLength = new PushButtonData("cmdMEPLength",
                "Длины" + System.Environment.NewLine + "MEP", cyneniaNET, "ALength.OverLength")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_MEPLength_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_MEPLength_32.png")),
                ToolTip = "Нажмите чтобы измерить длину инженерных коммуникаций и линий"
            };

            buttonWP_RevitPlagin_OverLength.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/MEPLength"));
                // The extra indentation on this line does not affect anything. This BIMTools.dll
                // command creates reference planes at a given height and direction, per the
                // tooltip.
                PushButtonData buttonBTS_CreateReferencePlane = new PushButtonData("cmdCreateReferencePlane",
                "Создать" + System.Environment.NewLine + "опорную плоскость", bimTools, "BIMTools.ExtCommands.BTS_CreateReferencePlane.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_CreateReferencePlane_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_CreateReferencePlane_32.png")),
                ToolTip = "Создание опорных плоскостей с указанной высотой и направлением."
            };

            buttonBTS_CreateReferencePlane.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/CreateReferencePlane"));
            // The tooltip explains a tree of mirrored families grouped by category, where a
            // double-click selects and zooms to the element.
            PushButtonData buttonBTS_Mirrored = new PushButtonData("cmdMirrored",
                "Отзеркаленные" + System.Environment.NewLine + "элементы", bimTools, "BIMTools.ExtCommands.BTS_Mirrored.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_Mirrored_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_Mirrored_32.png")),
                ToolTip = $"Получение списка отзеркаленных семейств сгруппированных по категории." +
                $"\n\n" +
                $"Запустите команду и в древовидной структуре раскройте категорию искомого семейства. При двойном нажатии на выбранную позицию происходит выделение и масштабирование элемента в модели."
            };

            buttonBTS_Mirrored.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/Mirrored"));
            // Replaces wrong families with correct ones, per the tooltip; ZaltaLor.dll class
            // ClearWrongFamilies.ClearWrongFamiliesClass.
            PushButtonData buttonSEP_ClearWrongFamilies = new PushButtonData("cmdClearWrongFamilies",
                "Почистить" + System.Environment.NewLine + "семейства", cyneniaNET, "ClearWrongFamilies.ClearWrongFamiliesClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_ClearWrongFamilies_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_ClearWrongFamilies_32.png")),
                ToolTip = "Заменить неправильные семейства на правильные"
            };

            buttonSEP_ClearWrongFamilies.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/ClearWrongFamilies"));
            // Updates annotation families after parameter renames, per the tooltip. The command is
            // in ZaltaLor.dll.
            PushButtonData buttonSEP_UpdateFamilies = new PushButtonData("cmdUpdateFamilies",
                "Обновить" + System.Environment.NewLine + "семейства по параметрам", cyneniaNET, "UpdateFamilies.UpdateFamiliesClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_UpdateFamilies_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_UpdateFamilies_32.png")),
                ToolTip = "Корректно обновить семейства типовых аннотаций при переименовании их параметров"
            };

            buttonSEP_UpdateFamilies.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/UpdateFamilies"));
            // The tooltip notes that this command works in the family editor. The \n before the
            // parenthesis moves that note onto its own line.
            PushButtonData buttonBTS_CreateCleanViewInFamily = new PushButtonData("cmdCreateCleanViewInFamily",
                "Создать чистый" + System.Environment.NewLine + "вид в семействе", bimTools, "BIMTools.ExtCommands.BTS_CreateCleanViewInFamily.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_CreateCleanViewInFamily_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_CreateCleanViewInFamily_32.png")),
                ToolTip = $"Команда создаёт вид временно скрывая вспомогательные элементы" +
                $"\n(работает в редакторе семейств)."
            };

            buttonBTS_CreateCleanViewInFamily.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/CreateCleanViewInFamily"));
            // The tooltip documents the input text file: ANSI encoding and one rule per line,
            // written as the old parameter, then ">", then the new parameter. The three example
            // pairs are only displayed text.
            PushButtonData buttonBTS_ChangeNameParameters = new PushButtonData("cmdChangeParametersInFamilies",
                "Пакетная замена" + System.Environment.NewLine + "параметров в семействах", bimTools, "BIMTools.ExtCommands.BTS_ChangeParametersInFamilies.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ChangeParametersInFamilies_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_ChangeParametersInFamilies_32.png")),
                ToolTip = $"Пакетная замена параметров в семействах." +
                $"\nСоздайте файл с расширением .txt и кодировкой ANSI." +
                $"\nЗаполните по формату:\n[Старый параметр] > [Новый параметр]" +
                $"\n\nПример:\nВысота > Габаритная высота" +
                $"\nШирина > Габаритная ширина\nДлина > Габаритная длина"
            };

            buttonBTS_ChangeNameParameters.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/ChangeParametersInFamilies"));
            // Changes an element's host level while keeping its position, with the offset
            // recomputed from the new level, per the tooltip; the command is in ZENVOBEX.dll.
            PushButtonData buttonZENVOBEX_ChangeLevel = new PushButtonData("cmdChangeLevel",
                "Изменить" + System.Environment.NewLine + "уровень", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_ChangeLevel.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_ChangeLevel_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_ChangeLevel_32.png")),
                ToolTip = "Команда позволяет поменять привязку от уровня у элементов, без изменения их расположения в пространстве проекта. Смещение рассчитывается от нового уровня."
            };

            buttonZENVOBEX_ChangeLevel.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/ChangeLevel"));
            // Shows the ID of an element picked in a linked file. It is paired with the lookup
            // command that follows.
            PushButtonData buttonZENVOBEX_ShowLinkElementId = new PushButtonData("cmdShowLinkElementId",
                "Показать" + System.Environment.NewLine + "ID элемента в связи", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_ShowLinkElementId.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_ShowLinkElementId_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_ShowLinkElementId_32.png")),
                ToolTip = "Команда позволяет выбрать элемент в связанном файле и узнать его ID."
            };

            buttonZENVOBEX_ShowLinkElementId.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/ShowLinkElementId"));
            // Finds a linked-file element by ID and creates a 3D section box around it, per the
            // tooltip.
            PushButtonData buttonZENVOBEX_ViewLinkElement = new PushButtonData("cmdViewLinkElement",
                "Найти" + System.Environment.NewLine + "элемент в связи", riRasp, "ZENVOBEX.ExtCommands.ZENVOBEX_ViewLinkElement.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_ViewLinkElement_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/ZENVOBEX_ViewLinkElement_32.png")),
                ToolTip = "Команда позволяет найти элемент в связанном файле по ID. При этом создается 3D рамка выбора, ограничивающая искомый элемент."
            };

            buttonZENVOBEX_ViewLinkElement.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/ViewLinkElement"));
            // Loads and updates families in the project. It is paired with the unload command
            // below, and both are in BIMTools.dll.
            PushButtonData buttonBTS_UploadFamilies = new PushButtonData("cmdUploadFamilies",
                "Загрузить" + System.Environment.NewLine + "семейства", bimTools, "BIMTools.ExtCommands.BTS_UploadFamilies.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_UploadFamilies_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_UploadFamilies_32.png")),
                ToolTip = "Загрузка и обновление семейств в проекте."
            };

            buttonBTS_UploadFamilies.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/UploadFamilies"));
            // Exports every family from the model into a folder beside the project file, per the
            // tooltip.
            PushButtonData buttonBTS_UnloadFamilies = new PushButtonData("cmdUnloadFamilies",
                "Выгрузить" + System.Environment.NewLine + "семейства", bimTools, "BIMTools.ExtCommands.BTS_UnloadFamilies.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_UnloadFamilies_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_UnloadFamilies_32.png")),
                ToolTip = "Выгрузка всех семейств из модели в папку рядом с файлом."
            };

            buttonBTS_UnloadFamilies.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/UnloadFamilies"));
            // The last utility command. Its tooltip separates model families placed on floor plans
            // from annotation families placed on legends and drafting views.
            PushButtonData buttonBTS_PlacementFamiliesInstProject = new PushButtonData("cmdPlacementFamiliesInstProject",
                "Расставить" + System.Environment.NewLine + "семейства", bimTools, "BIMTools.ExtCommands.BTS_PlacementFamiliesInstProject.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_PlacementFamiliesInstProject_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/BTS_PlacementFamiliesInstProject_32.png")),
                ToolTip = $"Расстановка в модели всех загружаемых семейств. " +
                $"\nНа плане этажа расставляются семейства которые имеют объёмную геометрию, на легендах и чертёжных видах аннотационные элементы."
            };

            buttonBTS_PlacementFamiliesInstProject.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/"));
            SplitButtonData splitButton2 = new SplitButtonData("splitButton2", "Утилиты");
            // Fifteen utility commands go into one split button, from all three DLLs, in the order
            // of the AddPushButton calls below.
            var splitButtonUtils = ribbonPanelUtilites.AddItem(splitButton2) as SplitButton;
            splitButtonUtils.AddPushButton(buttonSEP_ParamtextreplaceClass);
            splitButtonUtils.AddPushButton(buttonSEP_SimilarParamsClass);
            splitButtonUtils.AddPushButton(buttonWP_RevitPlagin_OverLength);
            splitButtonUtils.AddPushButton(buttonBTS_CreateReferencePlane);
            splitButtonUtils.AddPushButton(buttonBTS_Mirrored);
            splitButtonUtils.AddPushButton(buttonSEP_ClearWrongFamilies);
            splitButtonUtils.AddPushButton(buttonSEP_UpdateFamilies);
            splitButtonUtils.AddPushButton(buttonBTS_CreateCleanViewInFamily);
            splitButtonUtils.AddPushButton(buttonBTS_ChangeNameParameters);
            splitButtonUtils.AddPushButton(buttonZENVOBEX_ChangeLevel);
            splitButtonUtils.AddPushButton(buttonZENVOBEX_ShowLinkElementId);
            splitButtonUtils.AddPushButton(buttonZENVOBEX_ViewLinkElement);
            splitButtonUtils.AddPushButton(buttonBTS_UploadFamilies);
            splitButtonUtils.AddPushButton(buttonBTS_UnloadFamilies);
            splitButtonUtils.AddPushButton(buttonBTS_PlacementFamiliesInstProject);
            // The face follows the last utility used, which keeps a frequently used command one
            // click away.
            splitButtonUtils.IsSynchronizedWithCurrentItem = true;
            #endregion
            #region Ribbon панель Miratia
            // The settings command also comes from ZaltaLor.dll, not from this assembly.
            PushButtonData buttonCyneniaSEP_PrivibexSettings = new PushButtonData("cmdPrivibexSettings",
                "Настройки", cyneniaNET, "PrivibexSettings.PrivibexSettingsClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_PrivibexSettings_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_PrivibexSettings_32.png")),
                ToolTip = "Настройки программы"
            };

            // This help address is the only one on the settings panel; the two buttons that follow
            // get no SetContextualHelp call.
            buttonCyneniaSEP_PrivibexSettings.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url,
                "https://www.help-portal.example/tslsettings"));
            // The site button runs ZaltaLor's command; the support button uses assemblyLocation, so
            // its command class comes from this add-in's own DLL. Neither has a tooltip or a help
            // address.
            PushButtonData buttonOpenWebsite = new PushButtonData("cmdOpenWebsite",
                "Открыть сайт с информацией", cyneniaNET, "Openinfo.OpeninfoClass")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/CYNENIA_WWW_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/CYNENIA_WWW_32.png"))
            };
            
            // The class name string must match the namespace and type exactly, because Revit
            // resolves the command from this text when the button is pressed.
            PushButtonData buttonWriteToSupport = new PushButtonData("cmdWriteToSupport",
                "Написать в поддержку", assemblyLocation, "Miratia.ExtCommands.WriteToSupport.Command")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/CYNENIA_Support_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/CYNENIA_Support_32.png"))
            };
            // A pulldown, unlike the split buttons, always shows its own face. It therefore
            // carries its own Image, LargeImage and ToolTip, and its label stays "Информация"
            // whichever member was used.
            PulldownButtonData buttonOpenInfo = new PulldownButtonData("pulldownButtonData_p8_1", "Информация")
            {
                Image = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_Openinfo_16.png")),
                LargeImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Miratia;component/Resources/SEP_Openinfo_32.png")),
                ToolTip = "Открыть сайт с информацией"
            };
            // The settings button is added at full size first, so it sits at the left of this
            // panel.
            ribbonPanelSettings.AddItem(buttonCyneniaSEP_PrivibexSettings);
            // The pulldown must be on the panel before members can be added to it, so AddItem
            // comes before the two AddPushButton calls.
            PulldownButton pulldownButtonOpenInfo = ribbonPanelSettings.AddItem(buttonOpenInfo) as PulldownButton;
            pulldownButtonOpenInfo.AddPushButton(buttonOpenWebsite);
            pulldownButtonOpenInfo.AddPushButton(buttonWriteToSupport);
            #endregion
        }
        /// <summary>
        /// Выполняется при закрытии программы 
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            // Nothing needs releasing: the buttons belong to Revit's ribbon and the settings are
            // an ordinary object.
            return Result.Succeeded;
        }

        /// <summary>
        /// Выполняется при запуске программы
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            // All ribbon work runs synchronously inside startup, including the expiry check, any
            // dialog it shows, and the settings read.
            AddRibbonPanel(application);
            // Succeeded is returned even when the expiry check stopped the build. Exceptions from
            // the file read or deserialization leave through this method instead.
            return Result.Succeeded;
        }
    }
}
