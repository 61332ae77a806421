using UnityEngine;

/// <summary>
/// Bulb boy shadow item at 1_02 scene sub_2 status
/// </summary>
public class item_1_02_BulbBoyShadow_A : AItem
{
    #region Unity handlers

    /// <summary>
    /// These handlers are empty.
    /// </summary>
    private void OnLogic()
    {

    }

    private void OnTarget()
    {

    }

    private void OnSceneStart()
    {

    }
    #endregion
    #region Animation framework events

    /// <summary>
    /// Awake item, invoked when item is created
    /// </summary>
    public override void AwakeItem()
    {

    }
    #endregion
    #region Public flow methods

    /// <summary>
    /// Registers item methods
    /// </summary>
    public override void RegisterItem()
    {
        // Subscribes empty handlers only.
        onTarget += OnTarget;
        onSceneStart += OnSceneStart;
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Moves the shadow in world space and leaves its parent unchanged.
    /// </summary>
    public void SetNewPosition(Vector3 newPosition)
    {
        transform.position = newPosition;
    }
    #endregion
}
