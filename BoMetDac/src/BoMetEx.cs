/*
 * Passes reads and updates of MetEx settings straight to DaMetEx.
 */
using DaMetDac;
using DomainEntities;

namespace BoMetDac
{
    public static class BoMetEx
    {
        public static MetExSettingsList Get()
        {
            return DaMetEx.Get();
        }

        public static void Update(MetExSettings job)
        {
            DaMetEx.Update(job);
        }
    }
}
