/* Stand-in for the printer maker's native DriverUninstall.dll (Windows printer driver removal).
 * UnInstallDriver(name) removes the CUPS queue of that name with lpadmin -x: 0 on success,
 * lpadmin's exit code (not 0) when there is no such queue or it can't be removed. */
#include <sys/wait.h>
#include <unistd.h>

int UnInstallDriver(const char *printername)
{
    int status;
    pid_t pid = fork();
    if (pid == 0) {
        execlp("lpadmin", "lpadmin", "-x", printername, (char *)0);
        _exit(127);
    }
    if (pid < 0 || waitpid(pid, &status, 0) < 0)
        return -1;
    return WIFEXITED(status) ? WEXITSTATUS(status) : -1;
}
