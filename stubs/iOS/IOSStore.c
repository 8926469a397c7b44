/* Stand-in for the iOS app's native store code (StoreKit), which IOSIAP imports from "__Internal"
   and which can't be had here. It answers as the native side does, through UnitySendMessage to the
   store object: a reply per product asked for, and every purchase unpaid ("false"). */
#include <stdio.h>
#include <string.h>

typedef void (*SendMessage)(const char *object, const char *method, const char *message);

static SendMessage s_Send;
static char s_Calls[4096];
static const char *Receiver = "Manager_IOS(Clone)";

static void Record(const char *call, const char *arg)
{
    size_t used = strlen(s_Calls);
    snprintf(s_Calls + used, sizeof s_Calls - used, "%s(%s);", call, arg);
}

void RegisterUnitySendMessage(SendMessage send)
{
    s_Send = send;
}

/* The calls since the last time this was asked. */
const char *TakeCalls(void)
{
    static char taken[sizeof s_Calls];
    strcpy(taken, s_Calls);
    s_Calls[0] = '\0';
    return taken;
}

int IsProductAvailable(void)
{
    Record("IsProductAvailable", "");
    return 1;
}

void RequstProductInfo(const char *ids)
{
    char list[1024], reply[128];
    Record("RequstProductInfo", ids);
    snprintf(list, sizeof list, "%s", ids);
    for (char *id = strtok(list, "\t"); id != NULL; id = strtok(NULL, "\t"))
    {
        snprintf(reply, sizeof reply, "%s\tproduct %s", id, id);
        s_Send(Receiver, "ShowProductList", reply);
    }
}

void BuyProduct(const char *id)
{
    Record("BuyProduct", id);
    s_Send(Receiver, "isBuyFinish", "false");
}
