/*
 * Assembly-internal callback signature that takes a single integer scan number.
 */
namespace FenneTia
{
    internal delegate void OnSaveFinishedDlgt(int scanNum);
}
