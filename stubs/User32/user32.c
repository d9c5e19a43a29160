/* Stands in for Windows' user32.dll SendMessageW, which DorviDor calls through P/Invoke and which
 * Mono on Linux does not have. It hands the call to the managed User32Stand.Messages.SendMessage
 * (User32Stand.dll, next to this library), which answers the edit-control messages from the
 * control itself. DorviDor.exe.config maps "user32.dll" to this library. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>
#include <limits.h>

static void *method;
static void *(*runtime_invoke)(void *, void *, void **, void **);
static void *(*object_unbox)(void *);

static void *find(const char *name) { return dlsym(RTLD_DEFAULT, name); }

static int init(void)
{
    Dl_info info;
    char path[PATH_MAX];
    if (!dladdr((void *)init, &info) || strlen(info.dli_fname) + 20 > sizeof path)
        return 0;
    strcpy(path, info.dli_fname);
    char *slash = strrchr(path, '/');
    strcpy(slash ? slash + 1 : path, "User32Stand.dll");

    void *(*domain_get)(void) = find("mono_domain_get");
    void *(*assembly_open)(void *, const char *) = find("mono_domain_assembly_open");
    void *(*get_image)(void *) = find("mono_assembly_get_image");
    void *(*class_from_name)(void *, const char *, const char *) = find("mono_class_from_name");
    void *(*method_from_name)(void *, const char *, int) = find("mono_class_get_method_from_name");
    runtime_invoke = find("mono_runtime_invoke");
    object_unbox = find("mono_object_unbox");
    if (!domain_get || !assembly_open || !get_image || !class_from_name || !method_from_name || !runtime_invoke || !object_unbox)
        return 0;
    void *assembly = assembly_open(domain_get(), path);
    void *klass = assembly ? class_from_name(get_image(assembly), "User32Stand", "Messages") : 0;
    method = klass ? method_from_name(klass, "SendMessage", 4) : 0;
    return method != 0;
}

intptr_t SendMessageW(intptr_t hWnd, int msg, int wParam, int lParam)
{
    if (!method && !init())
        return 0;
    void *args[4] = { &hWnd, &msg, &wParam, &lParam };
    void *exc = 0;
    void *result = runtime_invoke(method, 0, args, &exc);
    if (exc || !result)
        return 0;
    return *(intptr_t *)object_unbox(result);
}
