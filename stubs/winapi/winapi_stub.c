/*
 * Stand-in for the Windows libraries user32, credui and ole32 under Mono (mapped by the
 * assemblies' .config dllmaps). It answers as Windows would with no foreground window change,
 * no redraw switch and a credential dialog that the user cancels.
 */
#include <stdint.h>

#define ERROR_CANCELLED 1223

void *GetForegroundWindow(void) { return 0; }
int SetForegroundWindow(void *hwnd) { (void)hwnd; return 0; }
intptr_t SendMessage(void *hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
    (void)hwnd; (void)msg; (void)wparam; (void)lparam;
    return 0;
}

int CredUIPromptForWindowsCredentials(void *info, int authError, uint32_t *authPackage, void *inBuffer,
                                      uint32_t inSize, void **outBuffer, uint32_t *outSize, int *save, int flags)
{
    (void)info; (void)authError; (void)authPackage; (void)inBuffer; (void)inSize; (void)save; (void)flags;
    *outBuffer = 0;
    *outSize = 0;
    return ERROR_CANCELLED;
}

int CredUIPromptForCredentialsW(void *info, const void *target, void *reserved, int error, void *user, int maxUser,
                                void *password, int maxPassword, int *save, int flags)
{
    (void)info; (void)target; (void)reserved; (void)error; (void)user; (void)maxUser;
    (void)password; (void)maxPassword; (void)save; (void)flags;
    return ERROR_CANCELLED;
}

int CredUnPackAuthenticationBuffer(int flags, void *buffer, uint32_t size, void *user, int *maxUser,
                                   void *domain, int *maxDomain, void *password, int *maxPassword)
{
    (void)flags; (void)buffer; (void)size; (void)user; (void)maxUser; (void)domain; (void)maxDomain;
    (void)password; (void)maxPassword;
    return 0;
}

void CoTaskMemFree(void *ptr) { (void)ptr; }
