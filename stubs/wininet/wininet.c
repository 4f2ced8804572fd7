/* Stand-in for the Windows WININET library (War3Share issue 10): InternetGetConnectedState always
   reports a LAN connection. Built as libWININET.so beside War3Share.exe, where mono finds DllImport("WININET"). */
#define INTERNET_CONNECTION_LAN 0x2

int InternetGetConnectedState(int *flags, int reserved)
{
    *flags = INTERNET_CONNECTION_LAN;
    return 1;
}
