/*
 * Five delegate types for requests, responses, events and media, each returning int. Only
 * DeleRequestSync takes its RequestObj by ref, so the callee can replace the caller's reference.
 */
using CommonLib;
using CommonLib.Control;
using CommonLib.Network;

namespace CommonLib.IManager
{
    public delegate int DeleRequestSync(ref RequestObj ReqObj);
    public delegate int DeleRequest(RequestObj ReqObj);
    public delegate int DeleOnResponse(RequestObj ResObj);
    public delegate int DeleOnEvent(EventObj EvtObj);
    public delegate int DeleOnMedia(MediaObj MedObj);
}
