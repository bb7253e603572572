/*
 * Turns each new CharacterData into UnityEvent calls for name, description and key. It then loads
 * the sprite at Resources/Character/<Key> and passes it on, or null when none exists.
 */
using UnityEngine;
using UnityEngine.Events;
using Smartfox;

public class CharacterInterface : DataInterface<CharacterData> {
    public StringUnityEvent OnNameChange;
    public StringUnityEvent OnDescriptionChange;
    public SpriteUnityEvent OnCharacterChange;
    public StringUnityEvent OnKeyChange;
    
    protected override void OnDataChange(CharacterData data) {
        this.OnNameChange.Invoke(data.Name);
        this.OnDescriptionChange.Invoke(data.Description);
        this.OnKeyChange.Invoke(data.Key);
        
        Sprite characterSprite = Resources.Load<Sprite>("Character/" + data.Key);
        this.OnCharacterChange.Invoke(characterSprite);
    }
}
