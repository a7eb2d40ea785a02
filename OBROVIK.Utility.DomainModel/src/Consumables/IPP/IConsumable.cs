namespace OBROVIK.Utility.DomainModel.Consumables.IPP
{
    /// <summary>
    /// A printer supply. Its type carries the Printer-MIB prtMarkerSuppliesType number (RFC 3805) where one names
    /// the same supply; the supplies the MIB has no number for follow from 100 on.
    /// </summary>
    public interface IConsumable
    {
        public enum SupplyTypeEnum
        {
            Toner = 3,
            WasteTonerBottle = 4,
            InkCartridge = 6,
            Ribbon = 7,
            OpticalPhotoCoductor = 9,
            FuserOil = 11,
            Fuser = 15,
            Corona = 16,
            TransferRoller = 20,
            PrintCartridge = 21,
            Glue = 25,
            CollectedHole = 26,
            BindingMaterial = 27,
            Staples = 32,
            TrayMarkingLift = 100,
            TrayMarkingFeed,
            WasteConveyanceUnit,
            WasteFusing,
            KitMaintenance,
            Stamp,
            PrintHeadMaintenanceCartridge,
            StapleHoles,
            FaxPrintCartridge,
            BuildingUnit,
            SewingNeedle,
            PrintHead,
            Binder,
            TrayMarking,
            WindingOfStaples,
            PunchRemnant,
            MaintenanceKit,
            TonerCollectingBottle,
            PhotocoductorUnit,
            LaminatorPad
        }
    }
}
