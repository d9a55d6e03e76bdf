using System.Collections.ObjectModel;
using System.Linq;

namespace BIMTools.ExtCommands.BTS_ChangeParametersInFamilies;

public static class ObservableCollectionExtensions
{
    /// <summary>
    /// Сортирует элементы в коллекции ObservableCollection.
    /// </summary>
    /// <typeparam name="T">Тип элементов в коллекции.</typeparam>
    /// <param name="collection">Коллекция для сортировки.</param>
    public static void Sort<T>(this ObservableCollection<T> collection)
    {
        // Ordered by ToString with the default culture-aware string comparison. Clearing and
        // re-adding raises a reset plus one add per item.
        var sortedList = collection.OrderBy(item => item.ToString()).ToList();
        collection.Clear();
        foreach (var item in sortedList)
        {
            collection.Add(item);
        }
    }
}
