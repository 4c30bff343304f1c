/* Stand-in for SolvoMexCore (the native SolvoMex glove board driver and its boards): the entry
 * points SolvoMexCortex P/Invokes as "SolvoMexCore.dll"; no hardware, it makes the boards.
 *
 * Settings, read at each discovery:
 *   SOLVOMEX_BOARDS   number of boards found (default 1).
 *   SOLVOMEX_SENSORS  the sensors-state reading every board sends, a comma list of floats, e.g.
 *                     SOLVOMEX_SENSORS=0.1,0.5,0.9,0.2,0.3 (default 0,0,0,0,0; at most 16).
 * A started board sends every stream type whose timeslot byte is non-zero, every 10 ms, on a
 * thread of its own. Result: status 0 is success, else domain 1 with status 1 (invalid or
 * released handle), 2 (invalid index) or 3 (unknown property). Handles are ids into a table, so
 * a released one is refused, not used. Log levels: 1 Error .. 5 Trace; an entry of level E gets
 * the lines of level <= E. */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct { int32_t status, domain; char description[96]; } Result;
typedef struct { uint8_t reserved; } SensorDescriptor;
typedef struct { uint8_t slot[9]; } StreamTimeslots; /* stream types 3..11 */
typedef struct { uint8_t mode[6]; } EmulationModes;

typedef void (*StreamSignal)(int type, int length, const void *stream, void *user);
typedef void (*PropertySignal)(int property, void *user);
typedef void (*LogSignal)(const char *message, void *user);

enum { ERROR = 1, WARNING, INFO, DEBUG, TRACE };
/* BoardProperty ids; 0 (sensor descriptor) names none of them. */
enum { DESCRIPTOR = 0, STATUS = 1, FIRMWARE = 3, SERIAL = 4, EMULATION = 5, MAGNETOMETER = 6,
       MODES = 7, TIMESLOTS = 8 };
enum { MAX_SENSORS = 16 };

typedef struct { int id; StreamSignal stream; PropertySignal property; void *user; } Callback;

typedef struct
{
    int refs, running;
    pthread_t thread;
    char name[32], serial[64], firmware[16];
    uint8_t magnetometer, emulation;
    EmulationModes modes;
    StreamTimeslots timeslots;
    int sensors;
    float reading[MAX_SENSORS];
    SensorDescriptor descriptors[MAX_SENSORS];
    Callback *callbacks;
    int ncallbacks, lastid;
} Board;

enum { CENTRAL = 1, PERIPHERAL, ENTRY };
typedef struct { int kind; Board **boards; int nboards; } Central;
typedef struct { int kind; Board *board; } Peripheral;
typedef struct { int kind; int level; LogSignal signal; void *user; } Entry;

static pthread_mutex_t lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static void **objects;
static intptr_t nobjects;
static intptr_t *entries; /* the logger's entry handles */
static int nentries;

static void *add(void *object)
{
    pthread_mutex_lock(&lock);
    objects = realloc(objects, (nobjects + 1) * sizeof *objects);
    objects[nobjects++] = object;
    void *handle = (void *)nobjects;
    pthread_mutex_unlock(&lock);
    return handle;
}

/* Under the lock. */
static void *find(void *handle, int kind)
{
    intptr_t i = (intptr_t)handle;
    void *object = i > 0 && i <= nobjects ? objects[i - 1] : NULL;
    return object && *(int *)object == kind ? object : NULL;
}

static void say(int level, const char *format, ...)
{
    char line[256];
    va_list args;
    va_start(args, format);
    vsnprintf(line, sizeof line, format, args);
    va_end(args);
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nentries; i++)
    {
        Entry *entry = find((void *)entries[i], ENTRY);
        if (entry && entry->level >= level)
            entry->signal(line, entry->user);
    }
    pthread_mutex_unlock(&lock);
}

static Result fail(int status, const char *what)
{
    Result result = { status, 1, "" };
    snprintf(result.description, sizeof result.description, "%s", what);
    say(ERROR, "SolvoMexCore: %s", what);
    return result;
}

/* Takes the lock and gives the board of a peripheral handle; on a bad handle it drops the lock,
 * sets *result and gives NULL. */
static Board *enter(void *handle, Result *result)
{
    static const Result ok;
    pthread_mutex_lock(&lock);
    Peripheral *peripheral = find(handle, PERIPHERAL);
    *result = ok;
    if (peripheral)
        return peripheral->board;
    *result = fail(1, "invalid or released peripheral handle");
    pthread_mutex_unlock(&lock);
    return NULL;
}

static void leave(void)
{
    pthread_mutex_unlock(&lock);
}

static void signal_property(Board *board, int property)
{
    for (int i = 0; i < board->ncallbacks; i++)
        if (board->callbacks[i].property)
            board->callbacks[i].property(property, board->callbacks[i].user);
}

static void *stream(void *argument)
{
    static const float fixed[12][4] = { [3] = { 0, 0, 0, 1 }, [4] = { 120 }, [7] = { 0, 0, 9.81f },
                                        [8] = { 0.2f, 0, 0.4f }, [11] = { 1013.25f } };
    static const int sizes[12] = { [3] = 4, [4] = 1, [5] = 3, [7] = 3, [8] = 3, [9] = 3, [10] = 1, [11] = 1 };
    Board *board = argument;
    for (;;)
    {
        pthread_mutex_lock(&lock);
        if (!board->running)
            break;
        for (int type = 3; type <= 11; type++)
        {
            if (!board->timeslots.slot[type - 3])
                continue;
            const float *data = type == 6 ? board->reading : fixed[type];
            int length = 4 * (type == 6 ? board->sensors : sizes[type]);
            for (int i = 0; i < board->ncallbacks; i++)
                if (board->callbacks[i].stream)
                    board->callbacks[i].stream(type, length, data, board->callbacks[i].user);
        }
        pthread_mutex_unlock(&lock);
        usleep(10000);
    }
    pthread_mutex_unlock(&lock);
    return NULL;
}

static Board *make_board(int index)
{
    Board *board = calloc(1, sizeof *board);
    board->refs = 1;
    snprintf(board->name, sizeof board->name, "SolvoMex Board %d", index + 1);
    snprintf(board->serial, sizeof board->serial, "SMX-%04d", index + 1);
    snprintf(board->firmware, sizeof board->firmware, "1.0.0");
    const char *text = getenv("SOLVOMEX_SENSORS");
    if (!text || !*text)
        text = "0,0,0,0,0";
    for (char *end; board->sensors < MAX_SENSORS; text = end + 1)
    {
        board->reading[board->sensors] = strtof(text, &end);
        if (end == text)
            break;
        board->sensors++;
        if (*end != ',')
            break;
    }
    return board;
}

/* Stops the board's stream thread, if any, and waits for it. Without the lock. */
static int stop(Board *board)
{
    pthread_mutex_lock(&lock);
    int running = board->running;
    board->running = 0;
    pthread_mutex_unlock(&lock);
    if (running)
        pthread_join(board->thread, NULL);
    return running;
}

/* Drops one reference; the last frees the board. Without the lock. */
static void put(Board *board)
{
    pthread_mutex_lock(&lock);
    int last = --board->refs == 0;
    pthread_mutex_unlock(&lock);
    if (!last)
        return;
    stop(board);
    free(board->callbacks);
    free(board);
}

void SolvoMexRelease(void *handle)
{
    pthread_mutex_lock(&lock);
    intptr_t i = (intptr_t)handle;
    int *object = i > 0 && i <= nobjects ? objects[i - 1] : NULL;
    if (object)
        objects[i - 1] = NULL;
    pthread_mutex_unlock(&lock);
    if (object && *object == CENTRAL)
    {
        Central *central = (Central *)object;
        for (int b = 0; b < central->nboards; b++)
            put(central->boards[b]);
        free(central->boards);
    }
    else if (object && *object == PERIPHERAL)
        put(((Peripheral *)object)->board);
    free(object);
}

/* Central */

void *SolvoMexMakeBoardCentral(void)
{
    Central *central = calloc(1, sizeof *central);
    central->kind = CENTRAL;
    return add(central);
}

Result SolvoMexBoardCentralDiscoverPeripherals(void *handle)
{
    pthread_mutex_lock(&lock);
    Central *central = find(handle, CENTRAL);
    if (!central)
    {
        Result result = fail(1, "invalid or released central handle");
        pthread_mutex_unlock(&lock);
        return result;
    }
    Board **old = central->boards;
    int nold = central->nboards;
    const char *text = getenv("SOLVOMEX_BOARDS");
    int count = text ? atoi(text) : 1;
    central->nboards = count > 0 ? count : 0;
    central->boards = calloc(central->nboards + 1, sizeof *central->boards);
    for (int b = 0; b < central->nboards; b++)
        central->boards[b] = make_board(b);
    say(INFO, "SolvoMexCore: discovered %d board(s)", central->nboards);
    pthread_mutex_unlock(&lock);
    for (int b = 0; b < nold; b++)
        put(old[b]);
    free(old);
    return (Result){ 0 };
}

int SolvoMexBoardCentralCountPeripherals(void *handle)
{
    pthread_mutex_lock(&lock);
    Central *central = find(handle, CENTRAL);
    int count = central ? central->nboards : 0;
    pthread_mutex_unlock(&lock);
    return count;
}

void *SolvoMexBoardCentralMakePeripheral(void *handle, int index)
{
    pthread_mutex_lock(&lock);
    Central *central = find(handle, CENTRAL);
    Peripheral *peripheral = NULL;
    if (central && index >= 0 && index < central->nboards)
    {
        peripheral = calloc(1, sizeof *peripheral);
        peripheral->kind = PERIPHERAL;
        peripheral->board = central->boards[index];
        peripheral->board->refs++;
    }
    else
        fail(2, "invalid central handle or board index");
    pthread_mutex_unlock(&lock);
    return peripheral ? add(peripheral) : NULL;
}

/* Peripheral: streaming and callbacks */

Result SolvoMexBoardPeripheralStart(void *handle)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return result;
    if (!board->running)
    {
        board->running = 1;
        pthread_create(&board->thread, NULL, stream, board);
        say(INFO, "%s: started", board->name);
        signal_property(board, STATUS);
    }
    leave();
    return result;
}

Result SolvoMexBoardPeripheralStop(void *handle)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return result;
    leave();
    if (stop(board))
    {
        pthread_mutex_lock(&lock);
        say(INFO, "%s: stopped", board->name);
        signal_property(board, STATUS);
        pthread_mutex_unlock(&lock);
    }
    return result;
}

static int connect_callback(void *handle, StreamSignal stream, PropertySignal property, void *user)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return -1;
    board->callbacks = realloc(board->callbacks, (board->ncallbacks + 1) * sizeof *board->callbacks);
    board->callbacks[board->ncallbacks++] = (Callback){ ++board->lastid, stream, property, user };
    int id = board->lastid;
    leave();
    return id;
}

static void disconnect_callback(void *handle, int id)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return;
    for (int i = 0; i < board->ncallbacks; i++)
        if (board->callbacks[i].id == id)
            board->callbacks[i--] = board->callbacks[--board->ncallbacks];
    leave();
}

int SolvoMexBoardPeripheralConnectStreamCallback(void *handle, StreamSignal callback, void *user)
{
    return connect_callback(handle, callback, NULL, user);
}

void SolvoMexBoardPeripheralDisconnectStreamCallback(void *handle, int id)
{
    disconnect_callback(handle, id);
}

int SolvoMexBoardPeripheralConnectPropertyCallback(void *handle, PropertySignal callback, void *user)
{
    return connect_callback(handle, NULL, callback, user);
}

void SolvoMexBoardPeripheralDisconnectPropertyCallback(void *handle, int id)
{
    disconnect_callback(handle, id);
}

/* Peripheral: properties and settings. A Read raises the property callback; a Write stores. */

Result SolvoMexBoardPeripheralGetProperty(void *handle, short property, void *value, int *length)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return result;
    int32_t status = board->running ? 2 : 1;
    const char *texts[] = { NULL, board->name, NULL, board->serial, board->firmware };
    const void *data = property == 2 ? (const void *)&status : property >= 1 && property <= 4 ? texts[property] : NULL;
    int size = property == 2 ? 4 : data ? (int)strlen(data) : 0;
    if (!data)
        result = fail(3, "unknown property");
    else if (!value)
        *length = size;
    else
        memcpy(value, data, *length = size < *length ? size : *length);
    leave();
    return result;
}

static Result read_(void *handle, int property, const char *what)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return result;
    say(DEBUG, "%s: read %s", board->name, what);
    signal_property(board, property);
    leave();
    return result;
}

Result SolvoMexBoardPeripheralReadSensorDescriptor(void *handle, int index)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return result;
    if (index >= 0 && index < board->sensors)
    {
        say(DEBUG, "%s: read sensor descriptor %d", board->name, index);
        signal_property(board, DESCRIPTOR);
    }
    else
        result = fail(2, "invalid sensor index");
    leave();
    return result;
}

Result SolvoMexBoardPeripheralWriteSensorDescriptor(void *handle, SensorDescriptor descriptor, int index)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return result;
    if (index >= 0 && index < board->sensors)
    {
        board->descriptors[index] = descriptor;
        say(DEBUG, "%s: wrote sensor descriptor %d", board->name, index);
    }
    else
        result = fail(2, "invalid sensor index");
    leave();
    return result;
}

SensorDescriptor SolvoMexBoardPeripheralGetSensorDescriptor(void *handle, int index)
{
    Result result;
    SensorDescriptor descriptor = { 0 };
    Board *board = enter(handle, &result);
    if (!board)
        return descriptor;
    if (index >= 0 && index < board->sensors)
        descriptor = board->descriptors[index];
    leave();
    return descriptor;
}

/* Read, Write and Get of a setting the board keeps in a field. */
#define SETTING(Name, field, Type, property, what)                      \
    Result SolvoMexBoardPeripheralRead##Name(void *handle)              \
    {                                                                   \
        return read_(handle, property, what);                           \
    }                                                                   \
    Result SolvoMexBoardPeripheralWrite##Name(void *handle, Type value) \
    {                                                                   \
        Result result;                                                  \
        Board *board = enter(handle, &result);                          \
        if (!board)                                                     \
            return result;                                              \
        board->field = value;                                           \
        say(DEBUG, "%s: wrote %s", board->name, what);                  \
        leave();                                                        \
        return result;                                                  \
    }                                                                   \
    Type SolvoMexBoardPeripheralGet##Name(void *handle)                 \
    {                                                                   \
        Result result;                                                  \
        Type value = { 0 };                                             \
        Board *board = enter(handle, &result);                          \
        if (board)                                                      \
        {                                                               \
            value = board->field;                                       \
            leave();                                                    \
        }                                                               \
        return value;                                                   \
    }

SETTING(MagnetometerState, magnetometer, uint8_t, MAGNETOMETER, "magnetometer state")
SETTING(EmulationState, emulation, uint8_t, EMULATION, "emulation state")
SETTING(EmulationModes, modes, EmulationModes, MODES, "emulation modes")
SETTING(StreamTimeslots, timeslots, StreamTimeslots, TIMESLOTS, "stream timeslots")

Result SolvoMexBoardPeripheralReadSerialNumber(void *handle)
{
    return read_(handle, SERIAL, "serial number");
}

Result SolvoMexBoardPeripheralWriteSerialNumber(void *handle, const char *value)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return result;
    snprintf(board->serial, sizeof board->serial, "%s", value ? value : "");
    say(DEBUG, "%s: wrote serial number", board->name);
    leave();
    return result;
}

const char *SolvoMexBoardPeripheralGetSerialNumber(void *handle)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return "";
    leave();
    return board->serial;
}

Result SolvoMexBoardPeripheralReadFirmwareVersion(void *handle)
{
    return read_(handle, FIRMWARE, "firmware version");
}

const char *SolvoMexBoardPeripheralGetFirmwareVersion(void *handle)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return "";
    leave();
    return board->firmware;
}

/* Peripheral: commands, which succeed */

static Result command(void *handle, const char *what)
{
    Result result;
    Board *board = enter(handle, &result);
    if (!board)
        return result;
    say(INFO, "%s: %s", board->name, what);
    leave();
    return result;
}

Result SolvoMexBoardPeripheralReboot(void *handle) { return command(handle, "reboot"); }
Result SolvoMexBoardPeripheralTare(void *handle) { return command(handle, "tare"); }
Result SolvoMexBoardPeripheralResetFilter(void *handle) { return command(handle, "reset filter"); }
Result SolvoMexBoardPeripheralCalibrateGyro(void *handle) { return command(handle, "calibrate gyro"); }
Result SolvoMexBoardPeripheralCalibrateBaro(void *handle) { return command(handle, "calibrate baro"); }
Result SolvoMexBoardPeripheralCommit(void *handle) { return command(handle, "commit"); }
Result SolvoMexBoardPeripheralBootToDFU(void *handle) { return command(handle, "boot to DFU"); }
Result SolvoMexBoardPeripheralReset(void *handle) { return command(handle, "reset"); }

/* Logger: one, shared by the process; its handle is only a token. */

void *SolvoMexGetLogger(void)
{
    return (void *)&entries;
}

void *SolvoMexMakeCallbackLogEntry(int level, LogSignal signal, void *user)
{
    Entry *entry = calloc(1, sizeof *entry);
    *entry = (Entry){ ENTRY, level, signal, user };
    return add(entry);
}

void SolvoMexLoggerRemoveEntry(void *logger, void *entry)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nentries; i++)
        if (entries[i] == (intptr_t)entry)
            entries[i--] = entries[--nentries];
    pthread_mutex_unlock(&lock);
}

void SolvoMexLoggerAddEntry(void *logger, void *entry)
{
    pthread_mutex_lock(&lock);
    SolvoMexLoggerRemoveEntry(logger, entry);
    entries = realloc(entries, (nentries + 1) * sizeof *entries);
    entries[nentries++] = (intptr_t)entry;
    pthread_mutex_unlock(&lock);
}

void SolvoMexLoggerClearEntries(void *logger)
{
    pthread_mutex_lock(&lock);
    nentries = 0;
    pthread_mutex_unlock(&lock);
}
