static partial class Scenes { static void Mission(string name) { } }
