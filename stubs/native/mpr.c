/*
 * Stand-in for the Windows network provider library (mpr.dll) on Linux. This machine maps no
 * drive letters to network shares, so no local path has a network (UNC) name.
 */
#define ERROR_NOT_CONNECTED 2250

int WNetGetUniversalName(const char *localPath, int infoLevel, void *buffer, int *bufferSize)
{
    (void)localPath;
    (void)infoLevel;
    (void)buffer;
    (void)bufferSize;
    return ERROR_NOT_CONNECTED;
}
