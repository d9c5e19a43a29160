/*
 * Finds a device by serial number or creates and stores a new one, and deletes a device along with
 * its entries in a location tree's meter histories. GetOrCreate reaches the database only through
 * DaDevice. Delete calls Device.UserDelete, then edits the given in-memory tree.
 */
using DomainEntities;
using DaMetDac;
using DaMetDac.DbObjects;

namespace BoMetDac
{
    public static class BoDevice
    {
        /// <summary>
        /// Looks up by serial; if none exists, creates and stores a device, classed as CALREVEL when
        /// the serial looks like one, else OTHERONE.
        /// </summary>
        public static Device GetOrCreate(string serial, string defaultNameIfCreated)
        {
            try
            {
                Device dev = DaDevice.Get(serial);
                if (dev == null)
                {
                    dev = Device.UserCreate();
                    dev.SerialNumber = serial;
                    dev.Name = defaultNameIfCreated;
                    dev.Manufacturer = ZalraNo.Model.MeterInfoModel.ManufacturerCode.OTHERONE;
                    if (ZalraNo.Utils.HelperCalrevel.IsProbablyCalrevelDevice(serial))
                    {
                        dev.Manufacturer = ZalraNo.Model.MeterInfoModel.ManufacturerCode.CALREVEL;
                    }
                    // The id that DaDevice.Create returns is set on the new device, so the caller
                    // gets the device back with its stored id.
                    dev.SetId(DaDevice.Create(dev));
                }
                return dev;
            }
            catch
            {
                throw;
            }
        }

        public static void Delete(Device d, LocationTreeList locTree)
        {
            Device.UserDelete(d);
            // Removes each history entry with this device's Id from every node of locTree.
            BoLocMeterHistory.UninstallAll(d.Id, locTree);
        }
    }
}
