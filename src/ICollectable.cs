/// <summary>
/// Marker: an item that can be taken into the inventory; AItem registers an InventoryItemData for it.
/// </summary>
public interface ICollectable
{
}
