// Stand-in for cakeslice.Outline, an outline image effect: a component that does nothing here (no
// drawing).
using UnityEngine;

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
    }
}
