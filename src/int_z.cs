/*
 * Holds one integer encoded twice, in two randomly chosen slots among Zerg[0..3], each with its
 * own formula and random key. It can optionally persist the value through H_Core under a save
 * name. Get decodes the first slot, and Validate decodes both slots and compares them. The
 * arithmetic operators run that check before changing the value; if it fails, they reset the value
 * and set H_Core.WasHack.
 */
using UnityEngine;

public class int_z {
    public string SaveName;
    private bool haveSave = false;

    /// <summary>
    /// Slots 0 to 3 hold the encoded copies, entries 4 and 5 hold the indices of the two slots in
    /// use, and entries 6 and 7 hold the two keys.
    /// </summary>
    public int[] Zerg = new int[8];

    /// <summary>
    /// A non-empty save name loads the stored value, using StartValue when nothing is stored yet.
    /// An empty name just stores StartValue.
    /// </summary>
    public int_z(int StartValue, string Savename = "") {
        SaveName = Savename;
        haveSave = SaveName.Length > 0;
        if (haveSave)
            LOAD_Protected(StartValue);
        else
            SetNoSave(StartValue);
    }

    public void SAVE_Protected() {
        H_Core.SAVE_int(SaveName, Get());
    }

    public void LOAD_Protected(int ValueWhenFirstRead) {
        int z = 0;
        H_Core.LOAD_int(SaveName, ref z, ValueWhenFirstRead);
        SetNoSave(z);
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so slot indices are 0 to 3 and keys are 100
    /// to 998. Equal picks fall back to slots 0 and 2 and keys 333 and 777, which keeps both the
    /// slots and the keys distinct.
    /// </summary>
    public void Set(int value) {
        Zerg[4] = Random.Range(0, 4);
        Zerg[5] = Random.Range(0, 4);
        if (Zerg[4] == Zerg[5]) {
            Zerg[4] = 0;
            Zerg[5] = 2;
        }
        Zerg[6] = Random.Range(100, 999);
        Zerg[7] = Random.Range(100, 999);
        if (Zerg[6] == Zerg[7]) {
            Zerg[7] = 777;
            Zerg[6] = 333;
        }

        // Example with value 5: slot 0 with key 200 stores 5 ^ 200 = 205. Slot 2 with Zerg[7] 300
        // stores ((-12 * 3 + 2) * 5 - 300) * 2 = -940, which Get unwinds back to 5 because each
        // division is exact.
        if (Zerg[4] == 0) Zerg[Zerg[4]] = value ^ Zerg[6];
        else if (Zerg[4] == 1) Zerg[Zerg[4]] = -value ^ Zerg[7];
        else if (Zerg[4] == 2) Zerg[Zerg[4]] = ((((-value - 7) * 3 + 2) * 5 - Zerg[7]) * 2);
        else if (Zerg[4] == 3) Zerg[Zerg[4]] = -value ^ Zerg[6];

        if (Zerg[5] == 0) Zerg[Zerg[5]] = value ^ Zerg[6];
        else if (Zerg[5] == 1) Zerg[Zerg[5]] = -value ^ Zerg[7];
        else if (Zerg[5] == 2) Zerg[Zerg[5]] = ((((-value - 7) * 3 + 2) * 5 - Zerg[7]) * 2);
        else if (Zerg[5] == 3) Zerg[Zerg[5]] = -value ^ Zerg[6];

        // Every Set writes through to storage when a save name was given.
        if (haveSave)
            SAVE_Protected();
    }
    /// <summary>
    /// Uses the same encoding as Set but never saves; the constructor and loading call it so that
    /// reading a value does not write it straight back.
    /// </summary>
    public void SetNoSave(int value) {
        Zerg[4] = Random.Range(0, 4);
        Zerg[5] = Random.Range(0, 4);
        if (Zerg[4] == Zerg[5]) {
            Zerg[4] = 0;
            Zerg[5] = 2;
        }
        Zerg[6] = Random.Range(100, 999);
        Zerg[7] = Random.Range(100, 999);
        if (Zerg[6] == Zerg[7]) {
            Zerg[7] = 777;
            Zerg[6] = 333;
        }

        if (Zerg[4] == 0) Zerg[Zerg[4]] = value ^ Zerg[6];
        else if (Zerg[4] == 1) Zerg[Zerg[4]] = -value ^ Zerg[7];
        else if (Zerg[4] == 2) Zerg[Zerg[4]] = ((((-value - 7) * 3 + 2) * 5 - Zerg[7]) * 2);
        else if (Zerg[4] == 3) Zerg[Zerg[4]] = -value ^ Zerg[6];

        if (Zerg[5] == 0) Zerg[Zerg[5]] = value ^ Zerg[6];
        else if (Zerg[5] == 1) Zerg[Zerg[5]] = -value ^ Zerg[7];
        else if (Zerg[5] == 2) Zerg[Zerg[5]] = ((((-value - 7) * 3 + 2) * 5 - Zerg[7]) * 2);
        else if (Zerg[5] == 3) Zerg[Zerg[5]] = -value ^ Zerg[6];
    }

    /// <summary>
    /// Returns false for any index pair the encoding never produces, such as equal indices or an
    /// all-zero array.
    /// </summary>
    public bool Validate() {
        if (Zerg[4] == 0 && Zerg[5] == 1) return ((Zerg[6] ^ Zerg[0]) == -(Zerg[7] ^ Zerg[1]));
        if (Zerg[4] == 0 && Zerg[5] == 2) return ((Zerg[6] ^ Zerg[0]) == -(((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7));
        if (Zerg[4] == 0 && Zerg[5] == 3) return ((Zerg[6] ^ Zerg[0]) == -(Zerg[6] ^ Zerg[3]));

        if (Zerg[4] == 1 && Zerg[5] == 0) return (-(Zerg[7] ^ Zerg[1]) == (Zerg[6] ^ Zerg[0]));
        if (Zerg[4] == 1 && Zerg[5] == 2) return (-(Zerg[7] ^ Zerg[1]) == -(((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7));
        if (Zerg[4] == 1 && Zerg[5] == 3) return (-(Zerg[7] ^ Zerg[1]) == -(Zerg[6] ^ Zerg[3]));

        if (Zerg[4] == 2 && Zerg[5] == 0) return (-(((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7) == (Zerg[6] ^ Zerg[0]));
        if (Zerg[4] == 2 && Zerg[5] == 1) return (-(((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7) == -(Zerg[7] ^ Zerg[1]));
        if (Zerg[4] == 2 && Zerg[5] == 3) return (-(((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7) == -(Zerg[6] ^ Zerg[3]));

        if (Zerg[4] == 3 && Zerg[5] == 0) return (-(Zerg[6] ^ Zerg[3]) == (Zerg[6] ^ Zerg[0]));
        if (Zerg[4] == 3 && Zerg[5] == 1) return (-(Zerg[6] ^ Zerg[3]) == -(Zerg[7] ^ Zerg[1]));
        if (Zerg[4] == 3 && Zerg[5] == 2) return (-(Zerg[6] ^ Zerg[3]) == -(((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7));
        return false;
    }

    public int Get() {
        // Only the slot named by Zerg[4] is read, so Get on its own does not notice a changed
        // second copy.
        if (Zerg[4] == 0) return (Zerg[6] ^ Zerg[0]);
        else if (Zerg[4] == 1) return -(Zerg[7] ^ Zerg[1]);
        else if (Zerg[4] == 2) return (-(((Zerg[2] / 2 + Zerg[7]) / 5 - 2) / 3 + 7));
        return -(Zerg[6] ^ Zerg[3]);
    }

    /// <summary>
    /// Copies the eight entries into a freshly allocated array and drops the old one.
    /// </summary>
    public void recreateArr() {
        int a = Zerg[0];
        int b = Zerg[1];
        int e = Zerg[2];
        int g = Zerg[3];
        int m = Zerg[4];
        int p = Zerg[5];
        int q = Zerg[6];
        int r = Zerg[7];
        Zerg = new int[8];
        Zerg[0] = a; Zerg[1] = b; Zerg[2] = e; Zerg[3] = g; Zerg[4] = m;
        Zerg[5] = p; Zerg[6] = q; Zerg[7] = r;
    }

    /// <summary>
    /// The operators change and return the left operand itself rather than a new object. If either
    /// side fails Validate, the left operand is reset to the right-hand value (negated for
    /// subtraction) and H_Core.WasHack is set.
    /// </summary>
    public static int_z operator +(int_z a, int_z value) {
        if (!a.Validate() || !value.Validate()) {
            a.recreateArr();
            a.Set(value.Get());
            H_Core.WasHack = true;
        } else a.Set(a.Get() + value.Get());
        return a;
    }
    public static int_z operator -(int_z a, int_z value) {
        if (!a.Validate() || !value.Validate()) {
            a.recreateArr();
            a.Set(-value.Get());
            H_Core.WasHack = true;
        } else a.Set(a.Get() - value.Get());
        return a;
    }

    public static int_z operator +(int_z a, int value) {
        if (!a.Validate()) {
            a.recreateArr();
            a.Set(value);
            H_Core.WasHack = true;
        } else a.Set(a.Get() + value);
        return a;
    }
    public static int_z operator -(int_z a, int value) {
        if (!a.Validate()) {
            a.recreateArr();
            a.Set(-value);
            H_Core.WasHack = true;
        } else a.Set(a.Get() - value);
        return a;
    }
}
