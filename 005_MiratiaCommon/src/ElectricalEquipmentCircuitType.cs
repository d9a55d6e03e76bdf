namespace Miratia.Common
{
    /// <summary>
    /// Filters circuits of equipment by direction; All is the zero value and thus the default.
    /// </summary>
    public enum ElectricalEquipmentCircuitType
    {
        All,
        Incoming,
        Outgoing
    }
}
