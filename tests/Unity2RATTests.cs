// RoomAliveToolkit.Unity2RAT's two conversions of a Unity matrix, through the RoomAlive Matrix stand-in.
using RoomAliveToolkit;
using UnityEngine;
using Xunit;

public class Unity2RATTests {
    // Entry [row, column] is 10 * row + column, so every entry tells where it came from.
    static Matrix4x4 numbered() {
        var matrix = new Matrix4x4();
        for (int row = 0; row < 4; row++)
            for (int column = 0; column < 4; column++) matrix[row, column] = 10 * row + column;
        return matrix;
    }

    [Fact]
    public void convertKeepsEachEntryInItsRowAndColumn() {
        Matrix converted = Unity2RAT.Convert(numbered());
        for (int row = 0; row < 4; row++)
            for (int column = 0; column < 4; column++) Assert.Equal(10 * row + column, converted[row, column]);
    }

    [Fact]
    public void convert4x4To3x3GivesTheUpperLeftBlockTransposed() {
        Matrix converted = Unity2RAT.Convert_4x4To3x3(numbered());
        for (int row = 0; row < 3; row++)
            for (int column = 0; column < 3; column++) Assert.Equal(10 * column + row, converted[row, column]);
    }
}
