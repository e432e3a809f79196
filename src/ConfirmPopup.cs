// called when the player confirms a store popup (see BaseStore.ShowPopup)
public delegate void ConfirmPopup();
