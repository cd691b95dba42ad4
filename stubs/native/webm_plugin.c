/* Stand-in for the WebM decoder plug-in (webm_plugin): reads a movie's size, frame rate and frame count, plays it on the game's clock, gives blank frames. */
#include <stdio.h>
#include <string.h>

#define MAX_PLAYERS 64
#define PATH_SIZE 4096

#define ID_SEGMENT 0x18538067
#define ID_INFO 0x1549A966
#define ID_TIMECODE_SCALE 0x2AD7B1
#define ID_DURATION 0x4489
#define ID_TRACKS 0x1654AE6B
#define ID_TRACK_ENTRY 0xAE
#define ID_TRACK_NUMBER 0xD7
#define ID_TRACK_TYPE 0x83
#define ID_DEFAULT_DURATION 0x23E383
#define ID_VIDEO 0xE0
#define ID_PIXEL_WIDTH 0xB0
#define ID_PIXEL_HEIGHT 0xBA
#define ID_CLUSTER 0x1F43B675
#define ID_BLOCK_GROUP 0xA0
#define ID_BLOCK 0xA1
#define ID_SIMPLE_BLOCK 0xA3

typedef struct
{
    int used, playing;
    int width, height, frames;
    unsigned long long video_track, default_duration_ns, timecode_scale;
    double info_duration;
    float time, end_time;
    void *texture;
    /* the track entry being read */
    unsigned long long entry_number, entry_type, entry_default_duration;
    int entry_width, entry_height;
} Player;

static Player s_players[MAX_PLAYERS];

/* an EBML variable-size integer; keep_marker for element ids */
static int read_vint(FILE *f, unsigned long long *value, int keep_marker)
{
    int first = fgetc(f), length = 1, i;
    if (first == EOF || first == 0)
        return 0;
    while (!(first & (0x80 >> (length - 1))))
        length++;
    *value = keep_marker ? (unsigned long long)first : (unsigned long long)(first & (0xFF >> length));
    for (i = 1; i < length; i++)
    {
        int c = fgetc(f);
        if (c == EOF)
            return 0;
        *value = (*value << 8) | (unsigned long long)c;
    }
    if (!keep_marker && *value == (1ULL << (7 * length)) - 1)
        *value = ~0ULL; /* unknown size */
    return length;
}

static unsigned long long read_uint(FILE *f, unsigned long long size)
{
    unsigned long long value = 0;
    while (size--)
        value = (value << 8) | (unsigned long long)(fgetc(f) & 0xFF);
    return value;
}

static double read_float(FILE *f, unsigned long long size)
{
    unsigned long long bits = read_uint(f, size);
    if (size == 4)
    {
        unsigned int b32 = (unsigned int)bits;
        float value;
        memcpy(&value, &b32, 4);
        return value;
    }
    double value;
    memcpy(&value, &bits, 8);
    return value;
}

static int is_master(unsigned long long id)
{
    return id == ID_SEGMENT || id == ID_INFO || id == ID_TRACKS || id == ID_TRACK_ENTRY || id == ID_VIDEO ||
           id == ID_CLUSTER || id == ID_BLOCK_GROUP;
}

static void parse(Player *p, FILE *f, long end)
{
    unsigned long long id, size;
    while (ftell(f) < end && read_vint(f, &id, 1) && read_vint(f, &size, 0))
    {
        long start = ftell(f);
        long stop = (size == ~0ULL || start + (long)size > end) ? end : start + (long)size;
        if (id == ID_TRACK_ENTRY)
        {
            p->entry_number = p->entry_type = p->entry_default_duration = 0;
            p->entry_width = p->entry_height = 0;
        }
        if (is_master(id))
            parse(p, f, stop);
        else if (id == ID_TIMECODE_SCALE)
            p->timecode_scale = read_uint(f, size);
        else if (id == ID_DURATION)
            p->info_duration = read_float(f, size);
        else if (id == ID_TRACK_NUMBER)
            p->entry_number = read_uint(f, size);
        else if (id == ID_TRACK_TYPE)
            p->entry_type = read_uint(f, size);
        else if (id == ID_DEFAULT_DURATION)
            p->entry_default_duration = read_uint(f, size);
        else if (id == ID_PIXEL_WIDTH)
            p->entry_width = (int)read_uint(f, size);
        else if (id == ID_PIXEL_HEIGHT)
            p->entry_height = (int)read_uint(f, size);
        else if (id == ID_SIMPLE_BLOCK || id == ID_BLOCK)
        {
            unsigned long long track;
            if (read_vint(f, &track, 0) && track == p->video_track)
                p->frames++;
        }
        if (id == ID_TRACK_ENTRY && p->entry_type == 1 && !p->video_track)
        {
            p->video_track = p->entry_number;
            p->default_duration_ns = p->entry_default_duration;
            p->width = p->entry_width;
            p->height = p->entry_height;
        }
        fseek(f, stop, SEEK_SET);
    }
}

int WebMPlayerCreate(const char *filename, int filename_length)
{
    char path[PATH_SIZE];
    int id;
    for (id = 0; id < MAX_PLAYERS && s_players[id].used; id++)
        ;
    if (id == MAX_PLAYERS)
        return -1;
    Player *p = &s_players[id];
    memset(p, 0, sizeof(*p));
    p->used = 1;
    p->timecode_scale = 1000000;
    if (filename_length >= PATH_SIZE)
        filename_length = PATH_SIZE - 1;
    memcpy(path, filename, (size_t)filename_length);
    path[filename_length] = 0;
    FILE *f = fopen(path, "rb");
    if (f)
    {
        fseek(f, 0, SEEK_END);
        long end = ftell(f);
        fseek(f, 0, SEEK_SET);
        parse(p, f, end);
        fclose(f);
    }
    return id;
}

void WebMPlayerDestroy(int player_id)
{
    s_players[player_id].used = 0;
}

void WebMPlayerSetTexture(int player_id, void *texture)
{
    s_players[player_id].texture = texture;
}

int WebMPlayerGetWidth(int player_id)
{
    return s_players[player_id].width;
}

int WebMPlayerGetHeight(int player_id)
{
    return s_players[player_id].height;
}

/* a frame lasts num/den seconds */
int WebMPlayerGetFrameRateNum(int player_id)
{
    Player *p = &s_players[player_id];
    return p->default_duration_ns ? (int)(p->default_duration_ns / 1000) : 1;
}

int WebMPlayerGetFrameRateDen(int player_id)
{
    return s_players[player_id].default_duration_ns ? 1000000 : 30;
}

int WebMPlayerGetFramesCount(int player_id)
{
    return s_players[player_id].frames;
}

float WebMPlayerGetDuration(int player_id)
{
    Player *p = &s_players[player_id];
    if (!p->frames)
        return 0;
    if (p->default_duration_ns)
        return (float)(p->frames * p->default_duration_ns / 1e9);
    return (float)(p->info_duration * p->timecode_scale / 1e9);
}

void WebMPlayerPlay(int player_id, float start_time, float end_time)
{
    Player *p = &s_players[player_id];
    p->time = start_time;
    p->end_time = end_time;
    p->playing = 1;
}

void WebMPlayerUpdate(int player_id, float dt)
{
    Player *p = &s_players[player_id];
    p->time += dt;
    if (p->time >= p->end_time)
        p->playing = 0;
}

int WebMPlayerIsPlaying(int player_id)
{
    return player_id >= 0 && s_players[player_id].used && s_players[player_id].playing;
}
