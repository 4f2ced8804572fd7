/* Stand-in for Warcraft III's war3.exe (War3Share issue 10): a native program that appends its
   command line to war3.log beside it and stays running for 60 s, so it shows as process "war3". */
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <sys/prctl.h>

int main(int argc, char **argv)
{
    char path[4096];
    ssize_t n = readlink("/proc/self/exe", path, sizeof path - 16);
    if (n < 0)
        return 1;
    path[n] = 0;
    strcpy(strrchr(path, '/') + 1, "war3.log");
    FILE *log = fopen(path, "a");
    if (log == NULL)
        return 1;
    for (int i = 1; i < argc; i++)
        fprintf(log, i > 1 ? " %s" : "%s", argv[i]);
    fputc('\n', log);
    fclose(log);
    prctl(PR_SET_NAME, "war3");
    sleep(60);
    return 0;
}
