/*
 * Holds one tips layout. SetData fills the header, the body text and the image with a starting
 * alpha. Disabling clears the texts and the texture, so an old tip is not shown the next time.
 */
using UnityEngine;

public class Panel_NowLoad_Tips2Child : LordaVik {
	[SerializeField] UILabel	_HeaderLabel;
	[SerializeField] UILabel	_ContentLabel;
	public UITexture			_Texture;

	public		void				SetData(string header, string content, Texture2D texture, float alpha = 1f){
		_HeaderLabel.text		= header;
		_ContentLabel.text		= content;
		_Texture.mainTexture	= texture;
		// Callers pass 0 here when they fade the image in themselves.
		_Texture.alpha			= alpha;
	}

	void	OnDisable(){
		_HeaderLabel.text		= string.Empty;
		_ContentLabel.text		= string.Empty;
		_Texture.mainTexture	= null;
	}
}
