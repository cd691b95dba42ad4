/* Stand-in for the U3DWindowEventsControl plug-in (a Windows window-procedure hook): keeps the callbacks and cursors it is given. */
typedef void (*fullscreen_callback)(void);
typedef void (*log_callback)(const char *);

static fullscreen_callback s_fullscreenCallback = 0;
static log_callback s_logCallback = 0;
static int s_intercepting = 0;
static void *s_cursor = 0;
static void *const s_defaultCursor = (void *)0x10;

void win32_proc_set_fullscreen_callback(fullscreen_callback callback)
{
    s_fullscreenCallback = callback;
}

void win32_proc_set_log_callback(log_callback callback)
{
    s_logCallback = callback;
}

int win32_proc_intercept_init(void)
{
    s_intercepting = 1;
    return 1;
}

void win32_proc_intercept_release(void)
{
    s_intercepting = 0;
    s_fullscreenCallback = 0;
    s_logCallback = 0;
}

void win32_proc_set_cursor(void *cursor)
{
    s_cursor = cursor;
}

void *win32_proc_get_cursor(void)
{
    return s_cursor ? s_cursor : s_defaultCursor;
}

void *win32_proc_get_default_cursor(void)
{
    return s_defaultCursor;
}
