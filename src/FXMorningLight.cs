using Core.FrontFX;

/// <summary>
/// Morning light of story stages, kept on one front-effect layer until FrontFX.Remove(layer).
/// </summary>
public class FXMorningLight : BaseFrontFX {
	public void Setting (int layer) {
		FrontFX.Setting (this, layer);
	}
}
