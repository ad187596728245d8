/*
 * Four item set attributes, with Null as the zero default.
 */
using UnityEngine;

public enum GameItemSetAttribute
{
    Null,
    SetPatrolEnd,
    Attach,
    Alignment
}
