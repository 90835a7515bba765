/*
 * Blinks a button by cycling its image through sprites: panelDidMoveIn shows the first sprite at
 * once, waits delayTillFirstBlink seconds, then steps through the array at fps sprites per second
 * until panelDidMoveOut stops every coroutine on this component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DelayedButtonBlinker : MonoBehaviour {

    public Image theButtonImage;
    public Sprite[] sprites;
    public float fps = 3.0f;
    public float delayTillFirstBlink = 5f;
    
    public void panelDidMoveIn(){

        if ( sprites.Length == 0 ){
            return;
        }

        theButtonImage.sprite = sprites[0];
        StartCoroutine( blinky() );
    }

    private IEnumerator blinky(){
        yield return new WaitForSeconds( delayTillFirstBlink );
        int index = 0;

        while( true ) { 
            if ( index >= sprites.Length ){
                index = 0;
            }

            theButtonImage.sprite = sprites[index];
            index += 1;
            // At the default 3 fps each sprite stays for about 0.33 seconds.
            yield return new WaitForSeconds(1f / fps);
        }
        
        
    }

    public void panelDidMoveOut(){
        StopAllCoroutines();
    }

}
