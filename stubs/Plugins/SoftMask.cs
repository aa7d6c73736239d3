// Stand-in for the SoftMask plugin's SoftMaskScript: a mask component with nothing to draw.
public class SoftMaskScript : UnityEngine.MonoBehaviour { }
