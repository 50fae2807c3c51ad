/*
 * Declares the two calls an ad controller must offer: show and hide.
 */
namespace WarOfDice{
	public interface AdControllerInterface{
		void show();
		void hide();
	}
}
