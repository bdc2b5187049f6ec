/* Stand-in for the Tiandy playback library PlaySdkM4.dll (a decoder and renderer) and for
 * user32's MessageBeep, so that Zalnoro Thermal runs under Mono. It decodes and renders
 * nothing: each call writes one line to standard error with what it was given, so a run
 * shows what reached the player. Mono is pointed here by Thermal.dll.config. */
#include <stdio.h>

typedef struct { int left, top, right, bottom; } RECT;
typedef void (*PlayEndFun)(int);

static int g_iNextPlayer = 0;

static int say(const char *line, int id, int a, int b, int c, int d)
{
	fprintf(stderr, "PlaySdkM4: ");
	fprintf(stderr, line, id, a, b, c, d);
	fprintf(stderr, "\n");
	return 0;
}

int TC_CreateSystem(void *hWnd) { return say("TC_CreateSystem", 0, 0, 0, 0, 0); }
int TC_DeleteSystem(void) { return say("TC_DeleteSystem", 0, 0, 0, 0, 0); }
int TC_StartMonitorCPU(void) { return say("TC_StartMonitorCPU", 0, 0, 0, 0, 0); }
int TC_StopMonitorCPU(void) { return say("TC_StopMonitorCPU", 0, 0, 0, 0, 0); }
int TC_RegisterNotifyPlayToEnd(PlayEndFun fun) { return say(fun ? "TC_RegisterNotifyPlayToEnd callback" : "TC_RegisterNotifyPlayToEnd none", 0, 0, 0, 0, 0); }

int TC_CreatePlayerFromVoD(void *hWnd, const unsigned char *head, int headSize)
{
	say("TC_CreatePlayerFromVoD player %d, head of %d bytes", g_iNextPlayer, headSize, 0, 0, 0);
	return g_iNextPlayer++;
}

int TC_DeletePlayer(int id) { return say("TC_DeletePlayer player %d", id, 0, 0, 0, 0); }
int TC_Play(int id) { return say("TC_Play player %d", id, 0, 0, 0, 0); }
int TC_Stop(int id) { return say("TC_Stop player %d", id, 0, 0, 0, 0); }

int TC_SetPlayRect(int id, RECT *rect)
{
	return say("TC_SetPlayRect player %d, rect (%d, %d, %d, %d)", id, rect->left, rect->top, rect->right, rect->bottom);
}

int TC_VODPlayerControl(int id, int cmd, void *buf, int len, void *user)
{
	return say("TC_VODPlayerControl player %d, command %d, %d bytes", id, cmd, len, 0, 0);
}

int TC_PutFrameToPlayer(int id, const unsigned char *data, int size)
{
	return say("TC_PutFrameToPlayer player %d, frame of %d bytes", id, size, 0, 0, 0);
}

int MessageBeep(unsigned int type)
{
	say("MessageBeep 0x%x", (int)type, 0, 0, 0, 0);
	return 1;
}
