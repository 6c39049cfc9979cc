// Stand-in for the OpenIAB in-app billing plug-in (OnePF): it sells nothing, so every player is
// unpaid, and there is no service to bind here.
namespace OnePF
{
    public static class OpenIAB
    {
        public static void unbindService()
        {
        }
    }
}
