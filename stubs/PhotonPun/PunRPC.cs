// Stands in for Photon PUN classic: PunRPC, marking the methods an RPC may call.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
