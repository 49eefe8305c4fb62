// Replaces the FastPool plug-in's FastPool type (src only declares a field of it).
using System;

[Serializable]
public class FastPool
{
}
