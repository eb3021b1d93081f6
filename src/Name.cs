/// <summary>
/// Holds a string key and returns its localized text from Strings.GetString on every conversion to
/// string.
/// </summary>
class Name {
    public Name(string name) {
        this.name = name;
    }

    public override string ToString() {
        return Strings.GetString(name);
    }

    public static implicit operator Name(string name) {
        return new Name(name);
    }

    public static explicit operator string(Name name) {
        return name.ToString();
    }

    string name;
}
