/* Stand-in for AutoCAD's native exports (acad.exe, acdb17.dll, user32.dll): what needs the drawing
   is forwarded to the managed stand-in (stubs/AutoCAD/Runtime.cs), which registers itself at start. */
#include <stdint.h>

#define RTNORM 5100
#define RTERROR (-5001)

typedef struct { intptr_t a, b; } ads_name;

static int (*command)(void *resbuf);
static int (*queueExpr)(const void *expr);
static int (*translate)(const double *pt, void *from, void *to, int disp, double *result);
static intptr_t (*next)(intptr_t ent);
static intptr_t (*last)(intptr_t ent);
static int (*saveAs)(void *db, const void *fileName);
static void *focus;

void acadRegister(void *cmd, void *expr, void *trans, void *nextEnt, void *lastEnt, void *save)
{
	command = cmd;
	queueExpr = expr;
	translate = trans;
	next = nextEnt;
	last = lastEnt;
	saveAs = save;
}

int acedCmd(void *resbuf) { return command(resbuf); }
int ads_queueexpr(const void *expr) { return queueExpr(expr); }
int acedTrans(const double *pt, void *from, void *to, int disp, double *result) { return translate(pt, from, to, disp, result); }
int acdbSaveAsR14(void *db, const void *fileName) { return saveAs(db, fileName); }

/* Nothing is drawn, so there is nothing to redraw */
int acedRedraw(ads_name *ent, int mode) { return RTNORM; }

/* An ads_name carries the ObjectId's pointer */
void acdbGetAdsName(ads_name *name, intptr_t id) { name->a = id; name->b = 0; }
void acdbGetObjectId(intptr_t *id, const ads_name *name) { *id = name->a; }

static int found(ads_name *result, intptr_t id)
{
	result->a = id;
	result->b = 0;
	return id ? RTNORM : RTERROR;
}

int acdbEntLast(ads_name *result) { return found(result, last(0)); }
int acdbEntNext(ads_name *ent, ads_name *result) { return found(result, next(ent ? ent->a : 0)); }

/* user32: the window that had the focus before */
void *SetFocus(void *window)
{
	void *before = focus;
	focus = window;
	return before;
}
