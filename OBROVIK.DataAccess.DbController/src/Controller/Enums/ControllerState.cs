namespace OBROVIK.DataAccess.DbController.Controller.Enums
{
    /// <summary>
    /// State of the transaction of a controller.
    /// </summary>
    public enum ControllerState
    {
        NoTransaction,
        InTransaction,
        Committed
    }
}
